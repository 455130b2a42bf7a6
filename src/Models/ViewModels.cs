/*
 * Plain data classes made only of auto-properties, with no constructors, validation or behaviour,
 * holding per-hospital figures and patient-visit details. Each property keeps its type's default
 * until it is set: zero for int and double, null for strings and nullable types, and
 * DateTime.MinValue for non-nullable DateTime, so an unset RegistrationDate reads as that minimum
 * rather than null. Several classes share an identical shape, so the same code can fill or display
 * them. Nothing here links or checks values across properties.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Web.ModelBinding;

namespace Re3ayaApp.Models
{
    /// <summary>
    /// Per-hospital bed totals keyed by ID. The three totals are nullable and independent, so
    /// nothing checks that confirmed equals working plus not working, and callers must handle null
    /// apart from zero.
    /// </summary>
    public class vw_HospitalBedStatistic
    {
        public int ID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalTotalConfirmedBed { get; set; }
        public int? HospitalTotalWorkingBed { get; set; }
        public int? HospitalTotalNotWorkingBed { get; set; }
    }
    /// <summary>
    /// One doctor row holding both a numeric DoctorID and a string UserId. HospitalId and
    /// AttendanceState are nullable, so a row may have neither.
    /// </summary>
    public class vw_HospitalDashboardDoctorList
    {
        public int DoctorID { get; set; }
        public string UserId { get; set; }
        public int? HospitalId { get; set; }
        public string PhoneNumber { get; set; }
        public string UserFullName { get; set; }
        public string Mobile { get; set; }
        public string JobTitle { get; set; }
        /// <summary>
        /// The meaning of each AttendanceState number is not defined in this class.
        /// </summary>
        public int? AttendanceState { get; set; }
    }
    /// <summary>
    /// Per-hospital patient totals. The registered and waiting counts each come split into
    /// ventilator-needed and not-needed parts, and all are nullable. Nothing requires
    /// TotalRegisterPatient to equal the sum of its two parts.
    /// </summary>
    public class vw_HospitalPatientStatistic
    {
        public int ID { get; set; }
        public string HospitalName { get; set; }
        public int? TotalRegisterPatient { get; set; }
        public int? TotalRegisterPatientVentilatorNeeded { get; set; }
        public int? TotalRegisterPatientVentilatorNotNeeded { get; set; }
        public int? TotalWaitingVentilatorNeeded { get; set; }
        public int? TotalWaitingVentilatorNotNeeded { get; set; }
    }
    /// <summary>
    /// One ventilator with its hospital, states and cost. Its IDs are non-nullable, so an unset ID
    /// reads 0. The two allowed flags are nullable bools, so each has three states.
    /// </summary>
    public class vw_HospitalVentilator
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int HospitalVentilatorID { get; set; }
        public string VentilatorNo { get; set; }
        public string VentilatorSerialNo { get; set; }
        public int HospitalEquipmentStateID { get; set; }
        public bool? HospitalUsingAllowed { get; set; }
        public bool? HospitalCostAllowed { get; set; }
        public int HospitalVentilatorStateID { get; set; }
        public string HospitalVentilatorStateTitle { get; set; }
        public double HospitalEquipmentCost { get; set; }
    }
    /// <summary>
    /// Same shape as vw_HospitalBedStatistic, with ventilator totals in place of bed totals, all
    /// nullable and unchecked against each other.
    /// </summary>
    public class vw_HospitalVentilatorStatistic
    {
        public int ID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalTotalConfirmedVentilator { get; set; }
        public int? HospitalTotalWorkingVentilator { get; set; }
        public int? HospitalTotalNotWorkingVentilator { get; set; }
    }
    /// <summary>
    /// Per-hospital counts in eight int columns, from Re3ayaGera7a to Re3ayaAccedent, next to a
    /// nullable HospitalBedCount. The eight read 0 when unset, and nothing requires them to add up
    /// to HospitalBedCount.
    /// </summary>
    public class vw_MasterDashboardHospitalBedAvailable
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalBedCount { get; set; }
        public int Re3ayaGera7a { get; set; }
        public int Mo5wA3sab { get; set; }
        public int Re3ayaKalbeya { get; set; }
        public int Re3ayaSadrya { get; set; }
        public int Re3ayaBatna { get; set; }
        public int Re3ayaMobtsren { get; set; }
        public int Re3ayaKids { get; set; }
        public int Re3ayaAccedent { get; set; }
    }
    /// <summary>
    /// Same property names and types as vw_MasterDashboardHospitalBedAvailable, so an in-use row
    /// and an available row for one HospitalID line up column by column.
    /// </summary>
    public class vw_MasterDashboardHospitalBedInUse
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalBedCount { get; set; }
        public int Re3ayaGera7a { get; set; }
        public int Mo5wA3sab { get; set; }
        public int Re3ayaKalbeya { get; set; }
        public int Re3ayaSadrya { get; set; }
        public int Re3ayaBatna { get; set; }
        public int Re3ayaMobtsren { get; set; }
        public int Re3ayaKids { get; set; }
        public int Re3ayaAccedent { get; set; }
    }
    /// <summary>
    /// Three-property row whose shape matches vw_MasterDashboardHospitalVentilatorInUse exactly.
    /// </summary>
    public class vw_MasterDashboardHospitalVentilatorAvailable
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalVentilatorCount { get; set; }
    }
    public class vw_MasterDashboardHospitalVentilatorInUse
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalVentilatorCount { get; set; }
    }
    /// <summary>
    /// Per-hospital count with ten non-nullable int breakdown columns, from BrainStroke to TRUMA,
    /// beside the nullable HospitalICUPatientCount. The class does not require the ten columns to
    /// sum to that total.
    /// </summary>
    public class vw_MasterDashboardICUPatientCount
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalICUPatientCount { get; set; }
        public int BrainStroke { get; set; }
        public int CKD { get; set; }
        public int Covid19 { get; set; }
        public int DM { get; set; }
        public int HTN { get; set; }
        public int IHD { get; set; }
        public int LiverCirrhosis { get; set; }
        public int SepticShock { get; set; }
        public int SurgicalCondition { get; set; }
        public int TRUMA { get; set; }
        
    }

    /// <summary>
    /// Same shape as vw_MasterDashboardICUPatientCount, including a property named
    /// HospitalICUPatientCount, so this class's total is also read from that property.
    /// </summary>
    public class vw_MasterDashboardWaitingPatientCount
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int? HospitalICUPatientCount { get; set; }
        public int BrainStroke { get; set; }
        public int CKD { get; set; }
        public int Covid19 { get; set; }
        public int DM { get; set; }
        public int HTN { get; set; }
        public int IHD { get; set; }
        public int LiverCirrhosis { get; set; }
        public int SepticShock { get; set; }
        public int SurgicalCondition { get; set; }
        public int TRUMA { get; set; }

    }
    /// <summary>
    /// Flat row combining patient fields, visit fields, and the latest medical record and
    /// residence, all as direct properties rather than nested objects. Diagnose and MedicalCare are
    /// single strings, so several items must share one text value.
    /// </summary>
    public class vw_PatientVisit
    {
        //Patient
        public int PatientID { get; set; }
        public string PatientNo { get; set; }
        public string FullName { get; set; }
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// Age is a string held beside BirthDate, and nothing here derives one from the other, so
        /// the two can disagree.
        /// </summary>
        public string Age { get; set; }
        public string NationalID { get; set; }
        public string InsuranceNo { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        /// <summary>
        /// A nullable bool has three states (true, false, unset), and this class does not define
        /// which value stands for which.
        /// </summary>
        public bool? Sex { get; set; }
        public DateTime PatienInsertionDate { get; set; }

        //PatientVisit
        public int PatientVisitID { get; set; }
        public int DoctorID { get; set; }
        public int HospitalID { get; set; }
        public DateTime RegistrationDate { get; set; }
        /// <summary>
        /// Nullable, unlike RegistrationDate, so a visit can have no discharge date while
        /// RegistrationDate always holds a value.
        /// </summary>
        public DateTime? DischargeDate { get; set; }
        public int? OutingReasonID { get; set; }
        public bool? IsVentilatorNeeded { get; set; }
        public DateTime PatientVisitInsertionDate { get; set; }
        public string HospitalName { get; set; }
        public string RegisterDoctor { get; set; }
        public string ReasonTitle { get; set; }
        /// <summary>
        /// Null is distinct from false, so a test such as ReceptionAllowed == true treats an unset
        /// flag as not allowed.
        /// </summary>
        public bool? ReceptionAllowed { get; set; }
        public bool? ICUAllowed { get; set; }

        public string Diagnose { get; set; }
        public string MedicalCare { get; set; }

        public int? LastPatientVisitMedicalRecordID { get; set; }
        public string LastPatientVisitMedicalRecordDoctorFullName { get; set; }
        public DateTime? LastPatientVisitMedicalRecordInsertionDate { get; set; }
        public string LastPatientVisitMedicalRecordStateTitle { get; set; }
        public string LastPatientVisitMedicalRecordFileUrl { get; set; }
        /// <summary>
        /// A string here but int? in vw_PatientVisitMedicalRecord, so moving a value between them
        /// needs a conversion; for example, "92" parses to 92, and an empty string must map to
        /// null.
        /// </summary>
        public string LastPatientVisitMedicalRecordOxygenLevel { get; set; }

        public string BedNo { get; set; }
        /// <summary>
        /// The residence IDs are all nullable, so a row can carry no bed, room, residence hospital
        /// or ventilator.
        /// </summary>
        public int? HospitalBedID { get; set; }
        public string RoomNo { get; set; }
        public string RoomTitle { get; set; }
        public int? RoomID { get; set; }
        public string LastPatientVisitResidenceHospital { get; set; }
        public int? LastPatientVisitResidenceHospitalID { get; set; }
        public string VentilatorNo { get; set; }
        public string VentilatorSerialNo { get; set; }
        public int? HospitalVentilatorID { get; set; }

        public int? LastPatientVisitResidenceID { get; set; }
        public DateTime? LastPatientVisitResidenceInsertionTime { get; set; }

        public DateTime? LastPatientVisitResidenceTimeStart { get; set; }
        public DateTime? LastPatientVisitResidenceTimeEnd { get; set; }
        public string LastPatientVisitResidenceDoctorName { get; set; }
        /// <summary>
        /// Four independent nullable flags; the class does not make them exclusive, so IsApproved
        /// and IsCanceled can both be true on one row.
        /// </summary>
        public bool? IsRegisted { get; set; }
        public bool? IsApproved { get; set; }
        public bool? IsConfirmed { get; set; }
        public bool? IsCanceled { get; set; }
        public string LastRegisterDoctor { get; set; }
    }
    /// <summary>
    /// One attachment linked to a visit by PatientVisitID. The URL and description are free strings
    /// with no format check.
    /// </summary>
    public class vw_PatientVisitAttachment
    {
        //PatientVisitAttachment
        public int ID { get; set; }
        public string AttachmentFileUrl { get; set; }
        public string AttachmentDescription { get; set; }
        public int PatientVisitID { get; set; }
        public DateTime InsertionDate { get; set; }
    }
    /// <summary>
    /// Visit row that carries only the IDs of the latest medical record and residence, both
    /// nullable, instead of their details.
    /// </summary>
    public class vw_PatientVisitLastRecord
    {
        //PatientVisit
        public int PatientID { get; set; }
        public int PatientVisitID { get; set; }
        public int DoctorID { get; set; }
        public int HospitalID { get; set; }
        public DateTime RegistrationDate { get; set; }
        public DateTime? DischargeDate { get; set; }
        public int? OutingReasonID { get; set; }
        public bool? IsVentilatorNeeded { get; set; }
        public DateTime PatientVisitInsertionDate { get; set; }
        public int? PatientVisitMedicalRecordID { get; set; }
        public int? PatientVisitResidenceID { get; set; }
    }
    /// <summary>
    /// Wider visit row that adds reception doctor and hospital, discharge reason, and latest
    /// medical and residence details. Names differ from vw_PatientVisit for similar data, such as
    /// PatientVisitDischargeDate here versus DischargeDate there, so mapping between the two
    /// classes must pair them one by one.
    /// </summary>
    public class vw_PatientVisitLastRecordFullData
    {
        //Patient
        public int PatientID { get; set; }
        public string PatientNo { get; set; }
        public string FullName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Age { get; set; }
        public string NationalID { get; set; }
        public string InsuranceNo { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public bool? Sex { get; set; }
        public DateTime PatienInsertionDate { get; set; }

        //PatientVisit
        public int PatientVisitID { get; set; }
        /// <summary>
        /// The reception doctor and hospital IDs are non-nullable ints, so an unset one reads 0
        /// rather than null.
        /// </summary>
        public int RececptionDoctorID { get; set; }
        public string RececptionDoctorName { get; set; }
        public int RececptionHospitalID { get; set; }
        public string RececptionHospitalName { get; set; }
        public DateTime RegistrationDate { get; set; }
        public DateTime PatientVisitInsertionDate { get; set; }
        public DateTime? PatientVisitDischargeDate { get; set; }
        public int? PatientVisitDischargeReasonID { get; set; }
        public string PatientVisitDischargeReasonTitle { get; set; }
        public bool? IsVentilatorNeeded { get; set; }
        public string CurrentDiagnoseList { get; set; }
        public string CurrentMedicalCareList { get; set; }

        public int? PatientVisitMedicalRecordID { get; set; }
        public string LastMedicalState { get; set; }
        /// <summary>
        /// Held as a string, like LastPatientVisitMedicalRecordOxygenLevel in vw_PatientVisit, and
        /// unlike the int? OxygenLevel in vw_PatientVisitMedicalRecord.
        /// </summary>
        public string LastOxygenLevel { get; set; }
        public string LastMedicalFileUrl { get; set; }
        public string LastMedicalRecordDoctor { get; set; }

        public int? LastPatientVisitResidenceID { get; set; }
        public int? LastResidenceHospitalID { get; set; }
        public string LastResidenceHospitalName { get; set; }
        public string LastResidenceRoomTitle { get; set; }
        public int? LastResidenceHospitalBedID { get; set; }
        public string LastResidenceHospitalBedNo { get; set; }
        public string LastHospitalVentilatorNo { get; set; }
        public int? LastHospitalVentilatorID { get; set; }
        public string LastHospitalVentilatorSerialNo { get; set; }
        public string LastResidenceDoctorName { get; set; }
        public bool? IsRegisted { get; set; }
        public bool? IsConfirmed { get; set; }
    }
    /// <summary>
    /// One medical record of a visit. OxygenLevel is int?, so a missing reading is null rather than
    /// 0, and PatientState is free text.
    /// </summary>
    public class vw_PatientVisitMedicalRecord
    {
        //PatientVisitMedicalRecord
        public int ID { get; set; }
        public string MedicalFileUrl { get; set; }
        public string MedicalDescription { get; set; }
        public string PatientState { get; set; }
        public int? OxygenLevel { get; set; }
        public int PatientVisitID { get; set; }
        public DateTime InsertionDate { get; set; }
    }
}
