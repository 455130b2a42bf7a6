namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// A user account: ASP.NET Identity's columns of AspNetUsers plus the project's own (hospital,
    /// name, national id, phones, job title, photo). Doctors, activity logs and page grants point
    /// at it by the user's Id.
    /// </summary>
    public partial class AspNetUser
    {
        public AspNetUser()
        {
            this.AspNetUserLogs = new HashSet<AspNetUserLog>();
            this.Doctors = new HashSet<Doctor>();
            this.UrlAuthorizationDetails = new HashSet<UrlAuthorizationDetail>();
            this.AspNetRoles = new HashSet<AspNetRole>();
        }
    
        public string Id { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public Nullable<System.DateTime> LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public string UserName { get; set; }
        public bool IsApproved { get; set; }
        /// <summary>
        /// The user's hospital; empty for ministry and system administrators.
        /// </summary>
        public Nullable<int> HospitalId { get; set; }
        public string UserFullName { get; set; }
        public string NationalID { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string JobTitle { get; set; }
        public string ImageProfileUrl { get; set; }
    
        public virtual Hospital Hospital { get; set; }
        public virtual ICollection<AspNetUserLog> AspNetUserLogs { get; set; }
        public virtual ICollection<Doctor> Doctors { get; set; }
        public virtual ICollection<UrlAuthorizationDetail> UrlAuthorizationDetails { get; set; }
        public virtual ICollection<AspNetRole> AspNetRoles { get; set; }
    }
}
