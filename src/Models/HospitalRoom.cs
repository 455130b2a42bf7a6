/*
 * Describes a room in one hospital, with a number, a title and an optional care type, and it owns
 * the beds placed in it. It carries insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalRoom
    {
        public HospitalRoom()
        {
            this.HospitalBeds = new HashSet<HospitalBed>();
        }
    
        public int ID { get; set; }
        public string RoomNo { get; set; }
        public string RoomTitle { get; set; }
        public int HospitalID { get; set; }
        /// <summary>
        /// This id is nullable, so a room can exist without a care type. No navigation property for
        /// it is declared here, only the raw id.
        /// </summary>
        public Nullable<int> HospitalCareTypeID { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Hospital Hospital { get; set; }
        public virtual ICollection<HospitalBed> HospitalBeds { get; set; }
    }
}
