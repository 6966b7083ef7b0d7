using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NHIFServices.CmdLine;
using Xunit;

namespace NHIFServices.Tests
{
    public class StartTests
    {
        private const string NULL_REQUEST = "ПАРАМЕТЪРЪТ НА ЗАЯВКАТА Е NULL!";

        /// <summary>Starts the built program, POSTs an empty request until it answers, and ends it.</summary>
        private static string StartAndPost()
        {
            // The port here must match the URL posted to below.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" -n 1234567890 -p 18080 -r 0 -t 1",
                Path.Combine(TestEnv.Root, "bin", "Debug", "net48", "NHIFServices.exe"))) { UseShellExecute = false };
            // Each start gets its own temp reservation file.
            start.EnvironmentVariables["HTTPAPI_URLACL_FILE"] = Path.GetTempFileName();
            using (Process program = Process.Start(start))
            {
                try
                {
                    string answer = "";
                    // Up to 30 tries, half a second apart (about 15 s in all); an empty answer
                    // means the program is not listening yet.
                    for (int tries = 0; tries < 30 && answer == ""; tries++, Thread.Sleep(500))
                    {
                        try
                        {
                            answer = new StreamReader(TestEnv.PostJson("http://localhost:18080/api/PisNhif", "", "application/json")).ReadToEnd();
                        }
                        catch (AggregateException)
                        {
                            // not listening yet
                        }
                    }
                    return answer;
                }
                finally
                {
                    // Killed even when posting fails, so port 18080 is free for the next start.
                    program.Kill();
                    program.WaitForExit();
                }
            }
        }

        [Fact]
        public void StartedProgramAnswersOnTheGivenPort()
        {
            string answer = StartAndPost();
            // Mono's self-host now and then fails to open (its listener isn't open yet when it starts accepting)
            for (int starts = 1; starts < 4 && answer == ""; starts++) answer = StartAndPost();
            Assert.Contains(NULL_REQUEST, answer);
        }

        [Fact]
        public void MissingPharmNumberGivesTheUsage()
        {
            var parserResult = CommandLine.Parser.Default.ParseArguments<Options>(new[] { "-p", "8080", "-r", "0" });
            Assert.Equal(CommandLine.ParserResultType.NotParsed, parserResult.Tag);
            string usage = new Options { LastParserState = parserResult }.GetUsage();
            Assert.Contains("pharm-number", usage);
            Assert.Contains("Номер на порт.", usage);
        }
    }
}
