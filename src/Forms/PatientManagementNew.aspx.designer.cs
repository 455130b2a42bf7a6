namespace Re3ayaApp.Forms
{
    public partial class PatientManagementNew
    {
        protected global::Re3ayaApp.Forms.us.ucPatientVisitMedicalRecordSlid ucPatientVisitMedicalRecordSlid;
        protected global::Re3ayaApp.Forms.us.ucPatientVisitAttachmentSlid ucPatientVisitAttachmentSlid;
        protected global::Re3ayaApp.Forms.us.ucChangeVentilator ucChangeVentilator;
        protected global::Re3ayaApp.Forms.us.ucPatientVisitDiagnoseAdd ucPatientVisitDiagnoseAdd;
        protected global::Re3ayaApp.Forms.us.ucPatientVisitCareAdd ucPatientVisitCareAdd;
        protected global::Re3ayaApp.Forms.us.ucPatientVisitMedicalRecord ucPatientVisitMedicalRecord;
        protected global::Re3ayaApp.Forms.us.ucPatientVisitMedicalRecordAttachment ucPatientVisitMedicalRecordAttachment;
    }
}
