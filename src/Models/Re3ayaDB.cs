namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Npgsql;
    using NpgsqlTypes;

    /// <summary>
    /// The application's EF6 context over the PostgreSQL database of App_Data/Re3ayaDB.sql: one set
    /// per table or view (the table is named as the set, in schema dbo) and one method per stored
    /// function, which runs the function of the same name and returns its rows as a list.
    /// </summary>
    public partial class Re3ayaDB : DbContext
    {
        static Re3ayaDB()
        {
            // The schema comes from the script; EF never creates or checks it.
            Database.SetInitializer<Re3ayaDB>(null);
        }

        public Re3ayaDB()
            : base("name=Re3ayaDB")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Every mapped table, including the role-user join table, lives in schema dbo.
            modelBuilder.HasDefaultSchema("dbo");

            // Each type's table (or view) is named after its set on this context.
            var setNames = typeof(Re3ayaDB).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .ToDictionary(p => p.PropertyType.GetGenericArguments()[0], p => p.Name);
            modelBuilder.Types().Configure(c =>
            {
                string name;
                // Entity types with no set on this context keep EF's conventional table name.
                if (setNames.TryGetValue(c.ClrType, out name))
                    c.ToTable(name);
            });

            // Relations EF's conventions would not find: keys to the users' and roles' string Id,
            // the role-user join table, and the page tree.
            modelBuilder.Entity<Doctor>().HasOptional(r => r.AspNetUser).WithMany(r => r.Doctors).HasForeignKey(r => r.DoctorUserId);
            modelBuilder.Entity<AspNetUserLog>().HasOptional(r => r.AspNetUser).WithMany(r => r.AspNetUserLogs).HasForeignKey(r => r.UserId);
            modelBuilder.Entity<AspNetUser>().HasOptional(r => r.Hospital).WithMany(r => r.AspNetUsers).HasForeignKey(r => r.HospitalId);
            modelBuilder.Entity<UrlAuthorizationDetail>().HasOptional(r => r.AspNetRole).WithMany(r => r.UrlAuthorizationDetails).HasForeignKey(r => r.RoleId);
            modelBuilder.Entity<UrlAuthorizationDetail>().HasOptional(r => r.AspNetUser).WithMany(r => r.UrlAuthorizationDetails).HasForeignKey(r => r.UserId);
            modelBuilder.Entity<UrlAuthorization>().HasOptional(r => r.UrlAuthorization2).WithMany(r => r.UrlAuthorization1).HasForeignKey(r => r.ParentID);
            // The join table has no entity of its own. RoleId points to the role and UserId to the
            // user.
            modelBuilder.Entity<AspNetRole>().HasMany(r => r.AspNetUsers).WithMany(r => r.AspNetRoles)
                .Map(m => m.ToTable("AspNetUserRoles").MapLeftKey("RoleId").MapRightKey("UserId"));

            // Views: the column that identifies a row.
            modelBuilder.Entity<vw_HospitalBed>().HasKey(r => r.HospitalBedID);
            modelBuilder.Entity<vw_HospitalDashboardDoctorList>().HasKey(r => r.DoctorID);
            modelBuilder.Entity<vw_HospitalPatientStatistic>().HasKey(r => r.ID);
            modelBuilder.Entity<vw_HospitalVentilator>().HasKey(r => r.HospitalVentilatorID);
            modelBuilder.Entity<vw_MasterDashboardHospitalBedAvailable>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_MasterDashboardHospitalBedInUse>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_MasterDashboardHospitalVentilatorAvailable>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_MasterDashboardHospitalVentilatorInUse>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_MasterDashboardICUPatientCount>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_MasterDashboardWaitingPatientCount>().HasKey(r => r.HospitalID);
            modelBuilder.Entity<vw_PatientVisit>().HasKey(r => r.PatientVisitID);
            modelBuilder.Entity<vw_PatientVisitAttachment>().HasKey(r => r.ID);
            modelBuilder.Entity<vw_PatientVisitMedicalRecord>().HasKey(r => r.ID);
        }

        public virtual DbSet<ActivityType> ActivityTypes { get; set; }
        public virtual DbSet<Announcement> Announcements { get; set; }
        public virtual DbSet<AspNetLogin> AspNetLogins { get; set; }
        public virtual DbSet<AspNetRole> AspNetRoles { get; set; }
        public virtual DbSet<AspNetUserDevice> AspNetUserDevices { get; set; }
        public virtual DbSet<AspNetUserLanguage> AspNetUserLanguages { get; set; }
        public virtual DbSet<AspNetUserLog> AspNetUserLogs { get; set; }
        public virtual DbSet<AspNetUser> AspNetUsers { get; set; }
        public virtual DbSet<AttendanceLog> AttendanceLogs { get; set; }
        public virtual DbSet<Diagnose> Diagnoses { get; set; }
        public virtual DbSet<Doctor> Doctors { get; set; }
        public virtual DbSet<DoctorShift> DoctorShifts { get; set; }
        public virtual DbSet<Hospital> Hospitals { get; set; }
        public virtual DbSet<HospitalBed> HospitalBeds { get; set; }
        public virtual DbSet<HospitalBedState> HospitalBedStates { get; set; }
        public virtual DbSet<HospitalCareType> HospitalCareTypes { get; set; }
        public virtual DbSet<HospitalEquipmentState> HospitalEquipmentStates { get; set; }
        public virtual DbSet<HospitalOxygenTank> HospitalOxygenTanks { get; set; }
        public virtual DbSet<HospitalOxygenTankRate> HospitalOxygenTankRates { get; set; }
        public virtual DbSet<HospitalRoom> HospitalRooms { get; set; }
        public virtual DbSet<HospitalShift> HospitalShifts { get; set; }
        public virtual DbSet<HospitalVentilator> HospitalVentilators { get; set; }
        public virtual DbSet<HospitalVentilatorState> HospitalVentilatorStates { get; set; }
        public virtual DbSet<NotificationTransaction> NotificationTransactions { get; set; }
        public virtual DbSet<NotificationType> NotificationTypes { get; set; }
        public virtual DbSet<OutingReason> OutingReasons { get; set; }
        public virtual DbSet<OxygenTankType> OxygenTankTypes { get; set; }
        public virtual DbSet<Patient> Patients { get; set; }
        public virtual DbSet<PatientRelative> PatientRelatives { get; set; }
        public virtual DbSet<PatientState> PatientStates { get; set; }
        public virtual DbSet<PatientVisit> PatientVisits { get; set; }
        public virtual DbSet<PatientVisitAttachment> PatientVisitAttachments { get; set; }
        public virtual DbSet<PatientVisitCare> PatientVisitCares { get; set; }
        public virtual DbSet<PatientVisitDiagnose> PatientVisitDiagnoses { get; set; }
        public virtual DbSet<PatientVisitMedicalRecord> PatientVisitMedicalRecords { get; set; }
        public virtual DbSet<PatientVisitResidence> PatientVisitResidences { get; set; }
        public virtual DbSet<PatientVisitVentilator> PatientVisitVentilators { get; set; }
        public virtual DbSet<RelativeType> RelativeTypes { get; set; }
        public virtual DbSet<SystemErrorLog> SystemErrorLogs { get; set; }
        public virtual DbSet<UrlApplication> UrlApplications { get; set; }
        public virtual DbSet<UrlAuthorization> UrlAuthorizations { get; set; }
        public virtual DbSet<UrlAuthorizationDetail> UrlAuthorizationDetails { get; set; }

        public virtual DbSet<vw_HospitalBed> vw_HospitalBed { get; set; }
        public virtual DbSet<vw_HospitalDashboardDoctorList> vw_HospitalDashboardDoctorList { get; set; }
        public virtual DbSet<vw_HospitalPatientStatistic> vw_HospitalPatientStatistic { get; set; }
        public virtual DbSet<vw_HospitalVentilator> vw_HospitalVentilator { get; set; }
        public virtual DbSet<vw_MasterDashboardHospitalBedAvailable> vw_MasterDashboardHospitalBedAvailable { get; set; }
        public virtual DbSet<vw_MasterDashboardHospitalBedInUse> vw_MasterDashboardHospitalBedInUse { get; set; }
        public virtual DbSet<vw_MasterDashboardHospitalVentilatorAvailable> vw_MasterDashboardHospitalVentilatorAvailable { get; set; }
        public virtual DbSet<vw_MasterDashboardHospitalVentilatorInUse> vw_MasterDashboardHospitalVentilatorInUse { get; set; }
        public virtual DbSet<vw_MasterDashboardICUPatientCount> vw_MasterDashboardICUPatientCount { get; set; }
        public virtual DbSet<vw_MasterDashboardWaitingPatientCount> vw_MasterDashboardWaitingPatientCount { get; set; }
        public virtual DbSet<vw_PatientVisit> vw_PatientVisit { get; set; }
        public virtual DbSet<vw_PatientVisitAttachment> vw_PatientVisitAttachment { get; set; }
        public virtual DbSet<vw_PatientVisitMedicalRecord> vw_PatientVisitMedicalRecord { get; set; }

        // ---------------------------------------------------------------- function imports

        static NpgsqlParameter Parameter(string name, int? value)
        {
            // The declared type tells PostgreSQL the argument's type even when the value is null,
            // which an untyped null would not. A null is sent as DBNull.
            return new NpgsqlParameter(name, NpgsqlDbType.Integer) { Value = (object)value ?? DBNull.Value };
        }

        static NpgsqlParameter Parameter(string name, string value)
        {
            return new NpgsqlParameter(name, NpgsqlDbType.Text) { Value = (object)value ?? DBNull.Value };
        }

        static NpgsqlParameter Parameter(string name, DateTime? value)
        {
            // Timestamp is PostgreSQL's timestamp without time zone.
            return new NpgsqlParameter(name, NpgsqlDbType.Timestamp) { Value = (object)value ?? DBNull.Value };
        }

        List<T> Rows<T>(string function, params NpgsqlParameter[] parameters)
        {
            // Placeholders follow the order of the parameters, so they must be passed in the
            // function's argument order. Two parameters give "@p0, @p1", and none gives an empty
            // argument list.
            var args = string.Join(", ", parameters.Select(p => "@" + p.ParameterName));
            // The quotes keep the mixed-case function name, which PostgreSQL would otherwise fold
            // to lower case. The name is joined into the SQL text, and every caller here passes a
            // constant. Example: Rows<int>("sp_ResetPassword", p0) runs SELECT * FROM
            // dbo."sp_ResetPassword"(@p0). ToList runs the query at once.
            return Database.SqlQuery<T>("SELECT * FROM dbo.\"" + function + "\"(" + args + ")", parameters).ToList();
        }

        public virtual List<sp_MasterMedicalDashboard_Result> sp_MasterMedicalDashboard(Nullable<int> hospitalID)
        {
            // A null hospitalID reaches the function as SQL NULL.
            return Rows<sp_MasterMedicalDashboard_Result>("sp_MasterMedicalDashboard", Parameter("p0", hospitalID));
        }

        public virtual List<sp_HospitalMedicalDashboard_Result> sp_HospitalMedicalDashboard(Nullable<int> hospitalID)
        {
            return Rows<sp_HospitalMedicalDashboard_Result>("sp_HospitalMedicalDashboard", Parameter("p0", hospitalID));
        }

        public virtual List<sp_MissedPatientDoctorTransactionList_Result> sp_MissedPatientDoctorTransactionList(Nullable<int> hospitalID)
        {
            return Rows<sp_MissedPatientDoctorTransactionList_Result>("sp_MissedPatientDoctorTransactionList", Parameter("p0", hospitalID));
        }

        public virtual List<sp_MissedPatientInformationRecordCount_Result> sp_MissedPatientInformationRecordCount(Nullable<int> hospitalID)
        {
            return Rows<sp_MissedPatientInformationRecordCount_Result>("sp_MissedPatientInformationRecordCount", Parameter("p0", hospitalID));
        }

        /// <summary>
        /// Sets the user's password back to the default; returns the number of users changed.
        /// </summary>
        public virtual int sp_ResetPassword(string userId)
        {
            // FirstOrDefault gives 0 when the function returns no row.
            return Rows<int>("sp_ResetPassword", Parameter("p0", userId)).FirstOrDefault();
        }

        public virtual List<fn_GetHospitalBed_Result> fn_GetHospitalBed(Nullable<int> hospitalID)
        {
            return Rows<fn_GetHospitalBed_Result>("fn_GetHospitalBed", Parameter("p0", hospitalID));
        }

        public virtual List<fn_GetHospitalVentilator_Result> fn_GetHospitalVentilator(Nullable<int> hospitalID)
        {
            return Rows<fn_GetHospitalVentilator_Result>("fn_GetHospitalVentilator", Parameter("p0", hospitalID));
        }

        public virtual List<fn_GetDiagnoseWithPatientVisit_Result> fn_GetDiagnoseWithPatientVisit(Nullable<int> patientVisitID)
        {
            return Rows<fn_GetDiagnoseWithPatientVisit_Result>("fn_GetDiagnoseWithPatientVisit", Parameter("p0", patientVisitID));
        }

        public virtual List<fn_GetHospitalCareTypeWithPatientVisit_Result> fn_GetHospitalCareTypeWithPatientVisit(Nullable<int> patientVisitID)
        {
            return Rows<fn_GetHospitalCareTypeWithPatientVisit_Result>("fn_GetHospitalCareTypeWithPatientVisit", Parameter("p0", patientVisitID));
        }

        public virtual List<fn_GetPatientVisitLastStateInfo_Result> fn_GetPatientVisitLastStateInfo(Nullable<int> patientVisitID)
        {
            return Rows<fn_GetPatientVisitLastStateInfo_Result>("fn_GetPatientVisitLastStateInfo", Parameter("p0", patientVisitID));
        }

        public virtual List<sp_GetHospitalOxygenTankLastRate_Result> sp_GetHospitalOxygenTankLastRate(Nullable<int> hospitalID)
        {
            return Rows<sp_GetHospitalOxygenTankLastRate_Result>("sp_GetHospitalOxygenTankLastRate", Parameter("p0", hospitalID));
        }

        public virtual List<sp_GetHospitalDoctorWithShiftList_Result> sp_GetHospitalDoctorWithShiftList(Nullable<int> hospitalID, Nullable<DateTime> currentDate)
        {
            // Arguments in the function's order: the hospital, then the date.
            return Rows<sp_GetHospitalDoctorWithShiftList_Result>("sp_GetHospitalDoctorWithShiftList", Parameter("p0", hospitalID), Parameter("p1", currentDate));
        }

        public virtual List<sp_GetDoctorShiftList_Result> sp_GetDoctorShiftList(Nullable<int> doctorID)
        {
            return Rows<sp_GetDoctorShiftList_Result>("sp_GetDoctorShiftList", Parameter("p0", doctorID));
        }

        public virtual List<sp_GetUserActivityList_Result> sp_GetUserActivityList(string userId)
        {
            return Rows<sp_GetUserActivityList_Result>("sp_GetUserActivityList", Parameter("p0", userId));
        }

        public virtual List<sp_GetUserNotificationList_Result> sp_GetUserNotificationList(string userId)
        {
            return Rows<sp_GetUserNotificationList_Result>("sp_GetUserNotificationList", Parameter("p0", userId));
        }

        public virtual List<sp_GetUserPageList_Result> sp_GetUserPageList(string userId)
        {
            return Rows<sp_GetUserPageList_Result>("sp_GetUserPageList", Parameter("p0", userId));
        }

        public virtual List<sp_GetAllUserPages_Result> sp_GetAllUserPages(string userId)
        {
            return Rows<sp_GetAllUserPages_Result>("sp_GetAllUserPages", Parameter("p0", userId));
        }

        public virtual List<sp_GetEmployeeNotification_Result> sp_GetEmployeeNotification(string userId)
        {
            return Rows<sp_GetEmployeeNotification_Result>("sp_GetEmployeeNotification", Parameter("p0", userId));
        }

        /// <summary>
        /// Users of a role (name given without spaces, e.g. "ICUDoctor") in the hospital.
        /// </summary>
        public virtual List<AspNetUser> sp_GetRoleTypeUserListByRoleName(Nullable<int> hospitalID, string roleName)
        {
            // The function's columns must match AspNetUser's mapped columns, and the users
            // returned are tracked by this context.
            return AspNetUsers.SqlQuery("SELECT * FROM dbo.\"sp_GetRoleTypeUserListByRoleName\"(@p0, @p1)",
                Parameter("p0", hospitalID), Parameter("p1", roleName)).ToList();
        }

        /// <summary>
        /// The names of the user's roles.
        /// </summary>
        public virtual List<string> sp_GetUserRoleName(string userId)
        {
            // One string per row, taken from the function's single column.
            return Rows<string>("sp_GetUserRoleName", Parameter("p0", userId));
        }
    }
}
