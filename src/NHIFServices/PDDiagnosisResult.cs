using System.Collections.Generic;

namespace NHIFServices {
    public class PDDiagnosisResult {

        public string egn { get; set; }
        public string error { get; set; }
        public string name { get; set; }
        public List<string> icd10 { get; set; }
        public List<string> rptBookNo { get; set; }
        public List<string> dateFrom { get; set; }


        /// <summary>
        /// The lists are null, not empty, so callers must check them before iterating; error
        /// carries the reason.
        /// </summary>
        public static PDDiagnosisResult EmptyResponse(string egn, string error) {
            PDDiagnosisResult result = new PDDiagnosisResult();
            result.egn = egn;
            result.name = "НЕИЗВЕСТНО ИМЕ";
            result.icd10 = null;
            result.rptBookNo = null;
            result.dateFrom = null;
            result.error = error;
            return result;
        }

        /// <summary>
        /// Leaves error null and fills the three lists with two entries each, keeping them the same
        /// length.
        /// </summary>
        public static PDDiagnosisResult FakeResponse(string egn) {
            PDDiagnosisResult result = new PDDiagnosisResult();
            result.egn = egn;
            result.name = "ТЕСТОВ ПАЦИЕНТ";
            result.icd10 = new List<string>() { "MKB1", "MKB2" };
            result.rptBookNo = new List<string>() { "123", "456" };
            result.dateFrom = new List<string>() { "2015-08-15", "2015-08-15" };
            return result;


        }
    }
}
