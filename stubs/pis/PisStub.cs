// Stand-in for the health fund's PIS web service (https://HOST/ws/PISService), for running and testing
// NHIFServices here: HTTPS on 127.0.0.1:443 (TLS 1.0 accepted), checks the XML signature over the SOAP
// Body and answers pdDiagnosis, file and vldContract from its data file; anything else is a SOAP Fault
// with HTTP 500. Usage: mono PisStub.exe SERVER.pfx PASSWORD DATA.xml FILES_DIR
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;

namespace PisStub
{
    public static class Program
    {
        private const string WS = "http://pis.technologica.com/ws/";
        private const string FILES = "http://pis.technologica.com/files/";
        private const string SOAP = "http://schemas.xmlsoap.org/soap/envelope/";

        private static X509Certificate2 _serverCert;
        private static XmlDocument _data;
        private static string _filesDir;
        private static readonly object _filesLock = new object();

        public static void Main(string[] args)
        {
            _serverCert = new X509Certificate2(args[0], args[1]);
            _data = new XmlDocument();
            _data.Load(args[2]);
            _filesDir = args[3];
            Directory.CreateDirectory(_filesDir);

            TcpListener listener = new TcpListener(IPAddress.Loopback, 443);
            listener.Start();
            Console.WriteLine("PIS stand-in listening on https://127.0.0.1/ws/PISService");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream(), false))
                {
                    ssl.AuthenticateAsServer(_serverCert, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                    string head = ReadHead(ssl);
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string Header(string name) => lines.Skip(1)
                        .Where(l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
                        .Select(l => l.Substring(name.Length + 1).Trim()).FirstOrDefault();

                    if ((Header("Expect") ?? "").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    {
                        Write(ssl, "HTTP/1.1 100 Continue\r\n\r\n");
                    }
                    byte[] body = new byte[int.Parse(Header("Content-Length") ?? "0")];
                    for (int read = 0, n; read < body.Length; read += n)
                    {
                        if ((n = ssl.Read(body, read, body.Length - read)) == 0) throw new EndOfStreamException();
                    }

                    int status = 200;
                    string answer;
                    try
                    {
                        if (!lines[0].StartsWith("POST /ws/PISService ")) throw new ArgumentException("Unknown endpoint: " + lines[0]);
                        answer = Answer((Header("SOAPAction") ?? "").Trim('"'), Encoding.UTF8.GetString(body));
                    }
                    catch (Exception ex)
                    {
                        status = 500;
                        answer = "<faultcode>soapenv:Client</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring>";
                        answer = "<soapenv:Fault>" + answer + "</soapenv:Fault>";
                    }
                    byte[] response = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\""
                        + SOAP + "\"><soapenv:Body>" + answer + "</soapenv:Body></soapenv:Envelope>");
                    Write(ssl, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : "Internal Server Error", response.Length));
                    ssl.Write(response);
                    ssl.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("PIS stand-in: " + ex.Message);
            }
        }

        private static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                head.Append((char)b);
            }
            return head.ToString(0, head.Length - 4);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Answer(string action, string request)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(request);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ns1", WS);
            ns.AddNamespace("ns2", FILES);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

            XmlElement signature = doc.SelectSingleNode("//ds:Signature", ns) as XmlElement;
            if (signature == null) throw new ArgumentException("The request is not signed");
            SignedXml signedXml = new SignedXml(doc);
            signedXml.LoadXml(signature);
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "#signedContent"
                || !signedXml.CheckSignature())
            {
                throw new ArgumentException("The signature over the body is not valid");
            }

            string Value(string xpath) => doc.SelectSingleNode(xpath, ns)?.InnerText.Trim() ?? "";
            switch (action)
            {
                case "http://pis.technologica.com/pdDiagnosis":
                    return Diagnoses(Value("//ns1:pdDiagnosisIn/ns1:egn"), Value("//ns1:pdDiagnosisIn/ns1:date"));
                case "http://pis.technologica.com/file":
                    return StoreFile(Value("//ns1:userFile/ns1:user/ns1:msp"), Value("//ns1:userFile/ns1:user/ns1:egn"),
                        Value("//ns1:userFile/ns1:purpose"), Value("//ns1:userFile/ns1:file/ns2:base64"));
                case "http://pis.technologica.com/vldContract":
                    return ValidateContract(Value("//ns1:vldContractIn/ns1:uin"), Value("//ns1:vldContractIn/ns1:practiceNo"),
                        Value("//ns1:vldContractIn/ns1:specCode"), Value("//ns1:vldContractIn/ns1:issueDate"));
                default:
                    throw new ArgumentException("Unknown SOAPAction: " + action);
            }
        }

        private static string Element(string name, string value)
        {
            return "<ns1:" + name + ">" + SecurityElement.Escape(value) + "</ns1:" + name + ">";
        }

        private static string Diagnoses(string egn, string date)
        {
            if (egn == "") throw new ArgumentException("egn is required");
            if (date == "") date = DateTime.Today.ToString("yyyy-MM-dd");
            StringBuilder answer = new StringBuilder("<ns1:pdDiagnosisOut xmlns:ns1=\"" + WS + "\">" + Element("egn", egn));
            XmlElement patient = _data.SelectSingleNode("/pis/patient[@egn='" + egn.Replace("'", "") + "']") as XmlElement;
            if (patient != null)
            {
                answer.Append(Element("patientName", patient.GetAttribute("name")))
                      .Append(Element("patientSurname", patient.GetAttribute("surname")))
                      .Append(Element("patientFamily", patient.GetAttribute("family")));
                foreach (XmlElement pbd in patient.SelectNodes("pbd"))
                {
                    if (string.CompareOrdinal(pbd.GetAttribute("dateFrom"), date) > 0) continue;
                    answer.Append("<ns1:pbd>").Append(Element("icd10Code", pbd.GetAttribute("icd10Code")))
                          .Append(Element("dateFrom", pbd.GetAttribute("dateFrom")))
                          .Append(Element("pbSerial", pbd.GetAttribute("pbSerial"))).Append("</ns1:pbd>");
                }
            }
            return answer.Append("</ns1:pdDiagnosisOut>").ToString();
        }

        private static string StoreFile(string msp, string egn, string purpose, string base64)
        {
            if (purpose != "PHARM") throw new ArgumentException("Unknown purpose: " + purpose);
            if (msp == "" && egn == "") throw new ArgumentException("No user (msp or egn) is given");
            string content = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            try
            {
                new XmlDocument().LoadXml(content);
            }
            catch (XmlException ex)
            {
                throw new ArgumentException("The file is not well-formed XML: " + ex.Message);
            }
            lock (_filesLock)
            {
                int id = Directory.GetFiles(_filesDir, "*.xml").Length + 1;
                File.WriteAllText(Path.Combine(_filesDir, id + ".xml"), content);
                File.WriteAllText(Path.Combine(_filesDir, id + ".user"), msp != "" ? "msp " + msp : "egn " + egn);
                return "<ns1:userFileOut xmlns:ns1=\"" + WS + "\">" + Element("userFileId", id.ToString()) + "</ns1:userFileOut>";
            }
        }

        private static string ValidateContract(string uin, string practiceNo, string specCode, string issueDate)
        {
            bool valid = _data.SelectNodes("/pis/contract").Cast<XmlElement>().Any(c =>
                c.GetAttribute("uin") == uin && c.GetAttribute("practiceNo") == practiceNo && c.GetAttribute("specCode") == specCode
                && string.CompareOrdinal(c.GetAttribute("from"), issueDate) <= 0 && string.CompareOrdinal(issueDate, c.GetAttribute("to")) <= 0);
            return "<ns1:vldContractOut xmlns:ns1=\"" + WS + "\">" + Element("valid", valid ? "true" : "false") + "</ns1:vldContractOut>";
        }
    }
}
