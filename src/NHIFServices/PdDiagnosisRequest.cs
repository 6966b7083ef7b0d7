using System.Xml;

namespace NHIFServices
{
    public class PDDiagnosisRequest : PISRequest
    {
        private const string DIAGNOSIS_REQUEST = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
                                <e:Envelope xmlns:e=""http://schemas.xmlsoap.org/soap/envelope/"">
                                <e:Header/>
                                <e:Body>
                                    <ns1:pdDiagnosisIn xmlns:ns1=""http://pis.technologica.com/ws/""> 
                                        <!-- egn, lnc, ehc, con, nra -->
                                        <ns1:egn>{0}</ns1:egn>
                                        <ns1:date>{1}</ns1:date>
                                    </ns1:pdDiagnosisIn>
                                </e:Body>
                            </e:Envelope>";
        
        private readonly string _egn;
        private readonly string _date;

        public PDDiagnosisRequest(string egn, string date)
        {
            _egn = egn;
            _date = date;
        }

        public XmlDocument GetRequest()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(string.Format(DIAGNOSIS_REQUEST, _egn, _date));
            return doc;
        }

        public string SOAPAction
        {
            get { return "http://pis.technologica.com/pdDiagnosis"; }
        }
    }
}
