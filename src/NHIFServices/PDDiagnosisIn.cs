namespace NHIFServices {
    public class PDDiagnosisIn {

        public string egn;
        public string date;

    }

}
