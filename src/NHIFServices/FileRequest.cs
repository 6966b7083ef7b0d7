using System;
using System.Text;
using System.Xml;

namespace NHIFServices
{
    public class FileRequest : PISRequest
    {
        private const string EGN_PARAM = @"<ns1:egn>{0}</ns1:egn>";
        private const string NUMBER_PARAM = @"<ns1:msp>{0}</ns1:msp>";
        private const string FILE_REQUEST = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
                                <e:Envelope xmlns:e=""http://schemas.xmlsoap.org/soap/envelope/"">
                                <e:Header/>
                                <e:Body>
                                    <ns1:userFile xmlns:ns1=""http://pis.technologica.com/ws/"" xmlns:ns2=""http://pis.technologica.com/files/"">
                                    <ns1:user>
                                    {0}
                                    </ns1:user>
                                    <ns1:file>
                                    <ns2:base64>{1}</ns2:base64>
                                    <ns2:type>xml</ns2:type>
                                    <ns2:encoding>UTF-8</ns2:encoding>
                                    </ns1:file>
                                    <ns1:purpose>PHARM</ns1:purpose>
                                    </ns1:userFile>
                                </e:Body>
                            </e:Envelope>";

        private readonly string _number;
        private readonly string _egn;
        private readonly string _file;

        public FileRequest(string number, string egn, string file)
        {
            _number = number;
            _egn = egn;
            _file = file;
        }
        
        public XmlDocument GetRequest()
        {  
            XmlDocument doc = new XmlDocument();
            string fileContents = ReadFileContents();
            string base64File = Base64Encode(fileContents);
            string requestContents = string.Format(FILE_REQUEST, string.IsNullOrEmpty(_egn) ? NUMBER_PARAM : EGN_PARAM, base64File);            
            if (string.IsNullOrEmpty(_egn))
            {   
                doc.LoadXml(string.Format(requestContents, _number));
            }
            else
            {
                doc.LoadXml(string.Format(requestContents, _egn));
            }
            return doc;
        }

        public string SOAPAction
        {
            get { return "http://pis.technologica.com/file"; }
        }
        
        private string Base64Encode(string plainText)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        private string ReadFileContents()
        {
            return System.IO.File.ReadAllText(_file);
        }
    }
}
