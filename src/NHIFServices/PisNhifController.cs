using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Xml;

namespace NHIFServices
{
    public class PisNhifController : ApiController
    {

        public PDDiagnosisResult Post(PDDiagnosisIn request)
        {
            try
            {
                Program.logger.Info("PisNhifController: incoming request.");
                Program.SetExecutingStatus();


            if (request == null || request.egn == null)
            {
				Program.SetListeningStatus();
                Program.logger.Error("PisNhifController: request param is null.");
                return PDDiagnosisResult.EmptyResponse("", "ПАРАМЕТЪРЪТ НА ЗАЯВКАТА Е NULL!");
            }
            
            SOAPDriver driver = new SOAPDriver(new PDDiagnosisRequest(request.egn, request.date),
                                                 null,
                                                 Program.Cert,
                                                 Program.Settings.Model.Test == 1);
            
            XmlDocument result = driver.Execute();
            XmlNamespaceManager ns = new XmlNamespaceManager(result.NameTable);
            ns.AddNamespace("ns1", "http://pis.technologica.com/ws/");

            XmlNode errorNode = result.DocumentElement.SelectSingleNode("//ErrorMessage", ns);

            if (errorNode != null)
            {
                Program.SetListeningStatus();
                Program.logger.Error("PisNhifController: error connecting to pis nhif service sending empty result.");
                return PDDiagnosisResult.EmptyResponse(request.egn, errorNode.InnerText);
            }
            string egn = result.DocumentElement.SelectSingleNode("//ns1:egn", ns).InnerText;

            XmlNodeList icdList = result.DocumentElement.SelectNodes("//ns1:pbd", ns);

            if (icdList.Count > 0)
            {
                
                PDDiagnosisResult list = new PDDiagnosisResult();

                list.egn = egn;
                list.name = result.DocumentElement.SelectSingleNode("//ns1:patientName", ns).InnerText +
                                        " " +
                                        result.DocumentElement.SelectSingleNode("//ns1:patientSurname", ns).InnerText +
                                        " " +
                                        result.DocumentElement.SelectSingleNode("//ns1:patientFamily", ns).InnerText;


                list.icd10 = new List<string>();
                list.dateFrom = new List<string>();
                list.rptBookNo = new List<string>();

                foreach (XmlElement node in icdList) {
                    list.icd10.Add(node.SelectNodes("ns1:icd10Code", ns)[0].InnerXml);
                    list.dateFrom.Add(node.SelectNodes("ns1:dateFrom", ns)[0].InnerXml);
                    list.rptBookNo.Add(node.SelectNodes("ns1:pbSerial", ns)[0].InnerXml);
                }
				Program.SetListeningStatus();

                    Program.logger.Info("PisNhifController: result ok.");
				return list;



            }
            else
            {
                Program.logger.Info("PisNhifController: no icd10 found.");
				Program.SetListeningStatus();
                return PDDiagnosisResult.EmptyResponse(request.egn, "ЛИПСВАТ ЗАВЕРЕНИ МКБ ЗА ТОЗИ ПАЦИЕНТ!");
            }
            }
            catch (Exception ex)
            {
                Program.logger.Error("PisNhifController.Post", ex);
                Program.SetListeningStatus();
                throw;
            }
        }
    }
}
