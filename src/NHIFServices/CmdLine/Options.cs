using CommandLine;
using CommandLine.Text;

namespace NHIFServices.CmdLine
{
    class Options
    {
        [Option('t', "test", Required = false, HelpText = "Връзка към тестовата среда (0-не/1-да)")]
        public int Test { get; set; }

        [Option('k', "eik", Required = false, HelpText = "ЕИК на притежателя на подписа.")]
        public string EIK { get; set; }

        [Option('e', "egn", Required = false, HelpText = "ЕГН на притежателя на подписа.")]
        public string EGN { get; set; }

        [Option('n', "pharm-number", Required = true, HelpText = "Номер по НЗОК на аптеката.")]
        public string PharmNumber { get; set; }

        [Option('p', "port", Required = true, HelpText = "Номер на порт.")]
        public int Port { get; set; }

        [Option('r', "remote",  Required = true, HelpText = "Позволява отдалечена връзка.")]
        public int Remote { get; set; }

        [Option('a', "admin", Required = false, HelpText = "Изисква админ права.", Default = 1)]
        public int Admin { get; set; }

        public ParserResult<Options> LastParserState { get; set; }

        public string GetUsage()
        {
            return HelpText.AutoBuild(LastParserState, (HelpText current) => HelpText.DefaultParsingErrorsHandler(LastParserState, current), e => e);
        }
    }
}
