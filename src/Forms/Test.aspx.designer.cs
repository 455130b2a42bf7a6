namespace Re3ayaApp.Forms
{
    public partial class Test
    {
        protected global::Re3ayaApp.Forms.us.ucPatientVisitResidenceAdd ucPatientVisitResidenceAdd;
    }
}
