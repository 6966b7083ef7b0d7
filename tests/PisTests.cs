using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.Xml;
using System.Web.Http;
using System.Web.Http.SelfHost;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace NHIFServices.Tests
{
    /// <summary>
    /// The fixture is shared across the collection, and xUnit runs a collection's tests one at a
    /// time, so stopping the stub in one test cannot break another that is running in parallel.
    /// </summary>
    [Collection("PIS")]
    public class PisTests
    {
        private readonly PisFixture _pis;

        public PisTests(PisFixture pis)
        {
            _pis = pis;
            // past Program.Cert's picker (Windows only): the certificate the user would have picked
            typeof(Program).GetField("_cert", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, TestEnv.ClientCert());
        }

        private static XmlNamespaceManager Ns(XmlDocument doc)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ns1", "http://pis.technologica.com/ws/");
            return ns;
        }

        private string _url;

        private PDDiagnosisResult Lookup(string json)
        {
            // The answer is read back with XmlSerializer, to match UseXmlSerializer on the
            // server's formatter.
            Stream answer = TestEnv.PostJson(_url + "/api/PisNhif", json, "application/xml");
            return (PDDiagnosisResult)new XmlSerializer(typeof(PDDiagnosisResult)).Deserialize(answer);
        }

        private HttpSelfHostServer OpenServer()
        {
            // Up to three tries on ports 18081, 18082 and 18083, because a failed server keeps its
            // port; the third failure is not caught and fails the test.
            for (int tries = 1; ; tries++)
            {
                _url = "http://localhost:" + (18080 + tries);
                // as Main sets it up
                HttpSelfHostConfiguration config = new HttpSelfHostConfiguration(_url);
                config.Routes.MapHttpRoute("API Default", "api/{controller}/{id}", new { id = RouteParameter.Optional });
                config.Formatters.XmlFormatter.UseXmlSerializer = true;
                // Mono's self-host blocks a pool thread for each request it waits for (100 a core), which
                // starves the PIS call's I/O here; not so on Windows, and no lookup passes Program.Cert under Mono
                config.MaxConcurrentRequests = 4;
                HttpSelfHostServer srv = new HttpSelfHostServer(config);
                try
                {
                    srv.OpenAsync().Wait();
                    return srv;
                }
                catch (AggregateException) when (tries < 3)
                {
                    // Mono's listener now and then isn't open yet when the self-host starts accepting on it;
                    // the failed one keeps its port
                    srv.Dispose();
                }
            }
        }

        [Fact]
        public void DiagnosisLookupThroughTheWebApiRoute()
        {
            Program.Settings.Model.Test = 1;
            // Only one window is created for the whole run, and later tests reuse it.
            Program.mainWindow = Program.mainWindow ?? new MainForm();
            using (HttpSelfHostServer srv = OpenServer())
            {
                PDDiagnosisResult ill = Lookup("{\"egn\":\"7001011234\",\"date\":\"2020-01-01\"}");
                Assert.Null(ill.error);
                Assert.Equal("Иван Петров Иванов", ill.name);
                Assert.Equal(new[] { "I10", "E11" }, ill.icd10);
                Assert.Equal(new[] { "2015-03-01", "2016-05-10" }, ill.dateFrom);
                Assert.Equal(new[] { "100200", "100200" }, ill.rptBookNo);

                PDDiagnosisResult none = Lookup("{\"egn\":\"8002023456\",\"date\":\"2020-01-01\"}");
                Assert.Equal("ЛИПСВАТ ЗАВЕРЕНИ МКБ ЗА ТОЗИ ПАЦИЕНТ!", none.error);
                Assert.Equal("8002023456", none.egn);

                Assert.Equal("ПАРАМЕТЪРЪТ НА ЗАЯВКАТА Е NULL!", Lookup("").error);

                // With the stub down, the lookup must still answer with an error and the
                // placeholder name instead of throwing. The finally block restarts the stub so
                // later tests in the collection find it running.
                _pis.Stop();
                try
                {
                    PDDiagnosisResult unreachable = Lookup("{\"egn\":\"7001011234\",\"date\":\"2020-01-01\"}");
                    Assert.False(string.IsNullOrEmpty(unreachable.error));
                    Assert.Equal("НЕИЗВЕСТНО ИМЕ", unreachable.name);
                }
                finally
                {
                    _pis.Start();
                }
            }
        }

        [Fact]
        public void ReportFileIsAcceptedWithAnIdAndANonXmlFileComesBackWithItsFault()
        {
            string report = Path.GetTempFileName(), notXml = Path.GetTempFileName();
            File.WriteAllText(report, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><pharmacyMonthlyReport><item/></pharmacyMonthlyReport>");
            File.WriteAllText(notXml, "not xml");

            // as MainForm joins them: as the pharmacy number, or the EGN when one is set
            XmlDocument result = new SOAPDriver(new FileRequest("1234567890", null, report), null, Program.Cert, true).Execute();
            string id = result.SelectSingleNode("//ns1:userFileId", Ns(result)).InnerText;
            Assert.Equal("msp 1234567890", File.ReadAllText(Path.Combine(_pis.FilesDir, id + ".user")));
            result = new SOAPDriver(new FileRequest("1234567890", "7001011234", report), null, Program.Cert, true).Execute();
            id = result.SelectSingleNode("//ns1:userFileId", Ns(result)).InnerText;
            Assert.Equal("egn 7001011234", File.ReadAllText(Path.Combine(_pis.FilesDir, id + ".user")));

            // A file that is not XML gets HTTP 500 from the stub, and the driver returns that
            // status inside ErrorMessage instead of throwing.
            result = new SOAPDriver(new FileRequest("1234567890", null, notXml), null, Program.Cert, true).Execute();
            Assert.Null(result.SelectSingleNode("//ns1:userFileId", Ns(result)));
            Assert.Contains("500", result.SelectSingleNode("//ErrorMessage").InnerText);
        }

        [Fact]
        public void ValidateContractThroughSoapDriverSavesTheSignedRequest()
        {
            string saved = Path.GetTempFileName();
            XmlDocument result = new SOAPDriver(new ValidateContractRequest("1234567890", "2201111111", "05", "2020-01-01"),
                new FileDriver(saved), Program.Cert, true).Execute();
            Assert.Equal("true", result.SelectSingleNode("//ns1:valid", Ns(result)).InnerText);

            XmlDocument request = new XmlDocument();
            // The signature must still verify after the request has been written to the file and
            // loaded again.
            request.Load(saved); // as FileDriver saved it
            SignedXml signedXml = new SignedXml(request);
            signedXml.LoadXml((XmlElement)request.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            Assert.True(signedXml.CheckSignature());
        }
    }
}
