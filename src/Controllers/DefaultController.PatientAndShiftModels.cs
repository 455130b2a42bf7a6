/*
 * Declares the request and response shapes used by the controller's patient, visit, hospital
 * oxygen tank, shift, attendance, activity-log and charting endpoints. They hold data only and
 * have no behaviour of their own, so any checking of values falls to the code that uses them.
 * Several of them nest lists of others, so one patient payload carries its relatives, diagnoses
 * and care activities together. Records refer to each other through integer IDs such as
 * PatientVisitID, DoctorID and HospitalID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Data.SqlClient;
using System.Data.Entity;
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using Re3ayaApp.Classes;
using System.Security.Cryptography;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        #region Patient

        public partial class PatientCustom
        {
            /// <summary>
            /// Nullable, so a missing value stays null and can be told apart from an explicit
            /// false.
            /// </summary>
            public bool? IsVentilatorNeeded { get; set; }
            /// <summary>
            /// Relatives, diagnoses and care activities travel as nested lists, so one payload
            /// carries a patient together with all three. A list that is never set stays null
            /// rather than empty.
            /// </summary>
            public List<RelativeCustom> Relatives { get; set; }

            public List<PatientVisitDiagnoseCustom> Diagnoses { get; set; }


            public List<PatientVisitActivityCustom> Activity { get; set; }

            /// <summary>
            /// The medical file link and description sit beside a list of attachments, and each
            /// attachment is wrapped in an ImagePath object instead of a bare string.
            /// </summary>
            public string MedicalFileUrl { get; set; }
            public string MedicalDescription { get; set; }

            public List<ImagePath> AttachFileUrl { get; set; }
            /// <summary>
            /// Not nullable, so it reads 0 when it is not supplied.
            /// </summary>
            public int PatientStateID { get; set; }
        }
        /// <summary>
        /// One relative of a patient, linked by PatientID. RelativeTypeID may be null when no
        /// relation type is given.
        /// </summary>
        public class RelativeCustom
        {
            public int PatientID { get; set; }
            public string FullName { get; set; }
            public int? RelativeTypeID { get; set; }
            public string NationalID { get; set; }
            public string Mobile1 { get; set; }
            public string Mobile2 { get; set; }
        }

        /// <summary>
        /// One hospital care entry made by a doctor during a patient visit. Both the care type and
        /// its remark are optional.
        /// </summary>
        public class PatientVisitActivityCustom
        {
            public int ID { get; set; }
            public int DoctorID { get; set; }
            public int PatientVisitID { get; set; }
            public int? HospitalCareTypeID { get; set; }
            public string HospitalCareRemark { get; set; }
        }
        /// <summary>
        /// Links a diagnosis to a patient visit and to the doctor who recorded it. DiagnoseID may
        /// be null.
        /// </summary>
        public class PatientVisitDiagnoseCustom
        {
            public int ID { get; set; }
            public int DoctorID { get; set; }
            public int? DiagnoseID { get; set; }
            public int PatientVisitID { get; set; }
        }
        /// <summary>
        /// One medical record entry for a visit. It has an optional oxygen level, a patient state,
        /// and the same file, attachment and description fields that PatientCustom carries.
        /// </summary>
        public class PatientVisitMedicalRecordCustom
        {
            public int ID { get; set; }
            public int DoctorID { get; set; }
            public int? OxygenLevel { get; set; }
            public int PatientStateID { get; set; }
            public int PatientVisitID { get; set; }
            public string MedicalFileUrl { get; set; }
            public List<ImagePath> AttachFileUrl { get; set; }
            public string MedicalDescription { get; set; }

        }
        /// <summary>
        /// Wraps one attachment path in an object, so attachments serialize as objects with a File
        /// property rather than as plain strings.
        /// </summary>
        public class ImagePath
        {
            public string File { get; set; }
        }
        /// <summary>
        /// Discharge details for a visit. DischargeDate is not nullable, so a value that is never
        /// set stays DateTime.MinValue.
        /// </summary>
        public class RTcPatientVisit
        {
            public int PatientVisitID { get; set; }
            public DateTime DischargeDate { get; set; }
            public int OutingReasonID { get; set; }
        }
        /// <summary>
        /// A bed assignment for a visit over a time span. The ventilator and both ends of the span
        /// are optional, so a stay that is still open can leave TimeEnd null.
        /// </summary>
        public class PatientVisitResidenceCustom
        {
            public int ID { get; set; }
            public int PatientVisitID { get; set; }
            public int HospitalBedID { get; set; }
            public int? HospitalVentilatorID { get; set; }
            public DateTime? TimeStart { get; set; }
            public DateTime? TimeEnd { get; set; }

        }
        /// <summary>
        /// A generic pair of ID and name for filling select lists.
        /// </summary>
        public class BindSelect
        {
            public int ID { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Records whether a visit needs a ventilator. HospitalVentilatorID may stay null.
        /// </summary>
        public class RTCPatientVisitVentilator
        {
            public int PatientVisitID { get; set; }
            public bool IsVentilatorNeeded { get; set; }
            public int? HospitalVentilatorID { get; set; }
        }

        #endregion

        #region Patient Visit
        /// <summary>
        /// Patient identity and contact data, with Age optional. It carries the same nested lists
        /// of relatives, diagnoses and activities as PatientCustom.
        /// </summary>
        public class RTcPatient
        {
            public int ID { get; set; }
            public string FullName { get; set; }
            public int? Age { get; set; }
            public string NationalID { get; set; }
            public string InsuranceNo { get; set; }
            public string Mobile1 { get; set; }
            public string Mobile2 { get; set; }

            public List<RelativeCustom> Relatives { get; set; }

            public List<PatientVisitDiagnoseCustom> Diagnoses { get; set; }

            public List<PatientVisitActivityCustom> Activity { get; set; }
        }
        /// <summary>
        /// A name and one mobile number for contact about a visit.
        /// </summary>
        public class RTcPatientVisitContact
        {
            public string FullName { get; set; }
            public string Mobile { get; set; }
        }

        #endregion

        #region Hospital

        #region HospitalOxygenTank

        /// <summary>
        /// An oxygen tank of a hospital, with its minimum and maximum capacity as doubles. Nothing
        /// here checks that the minimum is below the maximum.
        /// </summary>
        public class HospitalOxygenTankCustom
        {
            public int ID { get; set; }
            public string OxygenTankTitle { get; set; }
            public double OxygenMinCapacity { get; set; }
            public double OxygenMaxCapacity { get; set; }
            public int OxygenTankTypeID { get; set; }
            public int HospitalID { get; set; }
        }
        /// <summary>
        /// One reading of a tank, tied to that tank by HospitalOxygenTankID, with a file link in
        /// OxygenFileUrl.
        /// </summary>
        public class HospitalOxygenTankRateCustom
        {
            public int ID { get; set; }
            public int HospitalOxygenTankID { get; set; }
            public double OxygenReadingValue { get; set; }
            public string OxygenFileUrl { get; set; }
        }
        #endregion

        #region HospitalShift

        /// <summary>
        /// A named shift of a hospital, with a display colour and a prefix.
        /// </summary>
        public class HospitalShiftCustom
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public string Color { get; set; }
            public string Prefix { get; set; }

            /// <summary>
            /// Shift bounds are kept as strings, so their time format is set by whoever fills and
            /// reads them, not by this class.
            /// </summary>
            public string TimeFrom { get; set; }
            public string TimeTo { get; set; }
            public int HospitalID { get; set; }
        }
        /// <summary>
        /// Assigns a doctor to a shift on a date. The date, the confirmation state and the
        /// confirmed times are all strings.
        /// </summary>
        public class DoctorShiftCustom
        {
            public int ID { get; set; }
            public int DoctorID { get; set; }
            public int HospitalShiftID { get; set; }
            public string AttendanceDate { get; set; }
            public string ConfirmationState { get; set; }
            public string ConfirmationTimeFrom { get; set; }
            public string ConfirmationTimeTo { get; set; }

        }

        /// <summary>
        /// One attendance event for a doctor shift. AttendanceType is a bool, so only two kinds of
        /// event can be told apart.
        /// </summary>
        public class AttendanceLogCustom
        {
            public int ID { get; set; }
            public bool AttendanceType { get; set; }
            public string AttendanceTime { get; set; }
            public int DoctorShiftID { get; set; }
        }

        #endregion
        #endregion

        /// <summary>
        /// Identifies what a user activity log entry refers to: a parameter, visit, residence or
        /// medical record by ID, plus the activity type. The last property shares its name with its
        /// enum type.
        /// </summary>
        public class AspNetUserLogCustom
        {
            public int ParameterID { get; set; }
            public int PatientVisitID { get; set; }
            public int PatientVisitResidenceID { get; set; }
            public int PatientVisitMedicalRecordID { get; set; }
            public ActivityTypeEnum ActivityTypeEnum { get; set; }
        }

        #region Over Charting


        /// <summary>
        /// One day of user activity for charting. It holds the totals, the date both as a DateTime
        /// and as a preformatted string, and that day's rows from sp_GetUserActivityList.
        /// </summary>
        public class ActivityDateCustom
        {
            public int ActivityCount { get; set; }
            public System.DateTime ActivityDate { get; set; }
            public string ActivityDateFormat { get; set; }
            public int ActivityPointCount { get; set; }
            public List<sp_GetUserActivityList_Result> ActivityList { get; set; }
        }
        /// <summary>
        /// The same per-day shape for notifications, holding rows from sp_GetUserNotificationList.
        /// </summary>
        public class NotificationDateCustom
        {
            public int NotificationCount { get; set; }
            public System.DateTime NotificationDate { get; set; }
            public string NotificationDateFormat { get; set; }
            public List<sp_GetUserNotificationList_Result> NotificationList { get; set; }
        }
        #endregion

    }
}
