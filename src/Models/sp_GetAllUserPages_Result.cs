/*
 * Flat row with the same thirteen scalar members as UrlAuthorization but no navigation properties;
 * converting between the two means copying the values by hand.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetAllUserPages_Result
    {
        public int ID { get; set; }
        public Nullable<int> ParentID { get; set; }
        public string NameEn { get; set; }
        public string NameAr { get; set; }
        public string FilePath { get; set; }
        public int UrlApplicationID { get; set; }
        public bool DisplayInMenu { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsDeleted { get; set; }
        public bool Isheading { get; set; }
        public string FontIcon { get; set; }
        public string HelpTextEn { get; set; }
        public string HelpTextAr { get; set; }
    }
}
