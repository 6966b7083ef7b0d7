/*
 * Builds the SOAP envelope for the contract-validation call by filling a fixed XML template with
 * UIN, practice number, specialty code and issue date, and supplies the matching SOAPAction for
 * SOAPDriver to send.
 */
using System.Xml;

namespace NHIFServices
{
    public class ValidateContractRequest : PISRequest
    {
        /// <summary>
        /// Placeholders map by position to the format arguments: {0} uin, {1} practiceNo, {2}
        /// specCode, {3} issueDate, so their order in the markup differs from the argument order.
        /// egn stays empty, and e:Header must remain for SOAPDriver to append the signature.
        /// </summary>
        private const string VALIDATE_CONTRACT_REQUEST = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
                        <e:Envelope xmlns:e=""http://schemas.xmlsoap.org/soap/envelope/"">
                            <e:Header/>
                            <e:Body>
                                <ns1:vldContractIn xmlns:ns1=""http://pis.technologica.com/ws/""> 
                                    <!-- egn, lnc, ehc, con, nra . Незадължителен параметър. Да стои празно.-->
                                    <ns1:egn></ns1:egn>
                                    <!-- номер на практика -->
                                    <ns1:practiceNo>{1}</ns1:practiceNo>
                                    <ns1:issueDate>{3}</ns1:issueDate>
                                    <!-- УИН на лекар  -->
                                    <ns1:uin>{0}</ns1:uin>
                                    <!-- код на специалност  -->
                                    <ns1:specCode>{2}</ns1:specCode>
                                </ns1:vldContractIn>
                            </e:Body>
                        </e:Envelope>";
 
        private string _uin;
        private string _prac;
        private string _spec;
        private string _date;

        public ValidateContractRequest(string uin, string prac, string spec, string date)
        {
            _uin = uin;
            _prac = prac;
            _spec = spec;
            _date = date;
        }

        public XmlDocument GetRequest()
        {
            XmlDocument doc = new XmlDocument();
            // Values are inserted without XML escaping, so a value containing an ampersand or a
            // less-than sign makes LoadXml throw.
            doc.LoadXml(string.Format(VALIDATE_CONTRACT_REQUEST, _uin, _prac, _spec, _date));
            return doc;
        }

        public string SOAPAction
        {
            get { return "http://pis.technologica.com/vldContract"; }
        }
    }
}
