/*
 * Entity for one page entry of an application, with English and Arabic names and help texts, a
 * file path, menu visibility, a display order, heading and soft-delete flags, and an icon.
 * ParentID is optional, so an entry can sit under another entry of the same type.
 */
using System;
using System.Collections.Generic;

namespace Re3ayaApp.Models
{
    public class UrlAuthorization
    {
        public UrlAuthorization()
        {
            // UrlAuthorization1 starts as an empty set, so a new instance never holds null there.
            this.UrlAuthorization1 = new HashSet<UrlAuthorization>();
        }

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
    
        public virtual UrlApplication UrlApplication { get; set; }
        public virtual ICollection<UrlAuthorization> UrlAuthorization1 { get; set; }
        public virtual UrlAuthorization UrlAuthorization2 { get; set; }
    }
}
