/*
 * Signs a SOAP envelope from a PISRequest, optionally saves it through a FileDriver, posts it over
 * HTTPS and returns the parsed reply. Execute runs the steps in order: SignSoapBody puts an XML
 * signature over the Body into the Header, then CallWebService sends the document text with the
 * request's SOAPAction header. One certificate both signs the body and serves as the TLS client
 * certificate. Exceptions in this flow are logged and returned as an ErrorMessage document rather
 * than thrown.
 */
using log4net;
using System;
using System.Configuration;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace NHIFServices
{
    public class SOAPDriver
    {
        public static readonly ILog logger = LogManager.GetLogger(typeof(SOAPDriver));
        /// <summary>
        /// Read once from the AppSettings key TestHost; it builds the test URL and is the one host
        /// whose certificate errors ValidateServerCertificate accepts.
        /// </summary>
        private static readonly string TEST_HOST = ConfigurationManager.AppSettings["TestHost"];
        private readonly PISRequest _pisRequest;
        private readonly FileDriver _fileDriver;
        private readonly X509Certificate2 _cert;
        private readonly bool _test;
        
        /// <summary>
        /// fileDriver may be null to skip saving; test selects TEST_HOST as the endpoint.
        /// </summary>
        public SOAPDriver(PISRequest pisRequest, FileDriver fileDriver, X509Certificate2 cert, bool test = false)
        {
            _fileDriver = fileDriver;
            _pisRequest = pisRequest;
            _cert = cert;
            _test = test;
        }

        /// <summary>
        /// Callers must check whether the root element is ErrorMessage, since failures come back as
        /// a document, not as an exception.
        /// </summary>
        public XmlDocument Execute()
        {
            try
            {
                XmlDocument doc = SignSoapBody(_pisRequest.GetRequest(), _cert);
                // Saved after signing, so the file matches the envelope actually sent.
                if (_fileDriver != null)
                {
                    _fileDriver.Save(doc);
                }

                return CallWebService(doc.InnerXml, _cert);
            }
            catch (Exception ex)
            {
                logger.Error("Грешка SOAPDriver.Execute!", ex);
                return CreateErrorXML(ex.Message);
            }
        }

        private XmlDocument SignSoapBody(XmlDocument xmlDoc, X509Certificate2 cert)
        {

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmgr.AddNamespace("e", "http://schemas.xmlsoap.org/soap/envelope/");
            nsmgr.AddNamespace("e1", "http://pis.technologica.com/ws/");


            XmlElement body = xmlDoc.DocumentElement.SelectSingleNode("//e:Body", nsmgr) as XmlElement;
            if (body == null)
            {
                throw new ApplicationException("No body tag found");
            }

            // SignedXml finds the element for reference #signedContent by this id attribute; both
            // must change together or ComputeSignature fails.
            body.SetAttribute("id", "signedContent");

            SignedXml signedXml = new SignedXml(xmlDoc);
            KeyInfo keyInfo = new KeyInfo();
            try
            {
                // Throws when the private key is unavailable; it is rethrown with a user-facing
                // message that Execute returns inside ErrorMessage.
                signedXml.SigningKey = cert.PrivateKey;
            }
            catch (Exception ex)
            {
                logger.Error("Грешка при достъп до частния ключ!", ex);
                throw new Exception("Не е намерен частният ключ на сертификата! Това може да се случи, ако подписът не в компютъра или работите през Remote Desktop!");
            }
            KeyInfoX509Data keyInfoData = new KeyInfoX509Data(cert);

            keyInfo.AddClause(keyInfoData);
            signedXml.KeyInfo = keyInfo;
            signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/2001/10/xml-exc-c14n#";
            Reference reference = new Reference();
            reference.Uri = "#signedContent";

            signedXml.AddReference(reference);
            // Signing happens before insertion; the signature lands in the Header, outside the
            // signed Body, so adding it leaves the digest valid. The envelope must have an
            // e:Header element.
            signedXml.ComputeSignature();
            XmlElement signature = signedXml.GetXml();
            XmlElement header = xmlDoc.DocumentElement.SelectSingleNode("//e:Header", nsmgr) as XmlElement;
            header.AppendChild(signature);

            return xmlDoc;
        }

        /// <summary>
        /// Uses the production endpoint unless test mode is on; a failed HTTP status or a non-XML
        /// reply throws, and Execute converts that.
        /// </summary>
        private XmlDocument CallWebService(string xmlPayload, X509Certificate2 cert)
        {
            string result = "";
            string url = @"https://pis.nhif.bg/ws/PISService";
            if (_test)
            {
                url = @"https://" + TEST_HOST + "/ws/PISService";
            }

            XmlDocument doc = new XmlDocument();
            HttpWebRequest webRequest = WebRequest.Create(new Uri(url)) as HttpWebRequest;
            if (cert != null)
            {
                webRequest.ClientCertificates.Add(cert);
            }
            webRequest.Method = "POST";
            webRequest.ContentType = @"text/xml;charset=""utf-8""";
            webRequest.Accept = "text/xml";
            webRequest.Timeout = 120000;
            webRequest.Headers.Add("SOAPAction", _pisRequest.SOAPAction);
            
            byte[] buf = Encoding.UTF8.GetBytes(xmlPayload);
            // This is the UTF-8 byte count, not the character count: each Cyrillic letter counts
            // as two bytes.
            webRequest.ContentLength = buf.Length;

            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;            
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateServerCertificate);
            using (System.IO.Stream stm = webRequest.GetRequestStream())
            {
                stm.Write(buf, 0, buf.Length);
            }
                        
            using (HttpWebResponse resp = webRequest.GetResponse() as HttpWebResponse)
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream());
                result = reader.ReadToEnd();
                reader.Close();
                
            }
            doc.LoadXml(result);

            return doc;
        }

        /// <summary>
        /// Accepts certificates for which TLS reports no errors; otherwise it accepts only if the
        /// request targets TEST_HOST, so a name mismatch passes on the test host but fails on any
        /// other host.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            HttpWebRequest request = sender as HttpWebRequest;
            return request != null && request.RequestUri.Host == TEST_HOST;
        }

        private XmlDocument CreateErrorXML(string errorMessage)
        {
            XmlDocument document = new XmlDocument();
            XmlElement resultElement = (XmlElement)document.AppendChild(document.CreateElement("ErrorMessage"));
            resultElement.InnerText = errorMessage;

            return document;
        }
    }
}
