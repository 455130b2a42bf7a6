/*
 * Flat row that combines the scalar members of UrlAuthorization with Application-prefixed copies
 * of UrlApplication's order, URL, folder and icon fields, so one row holds both a page and its
 * application.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetUserPageList_Result
    {
        public Nullable<System.Guid> RowIndex { get; set; }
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
        /// <summary>
        /// ApplicationID is non-nullable while ApplicationOrderNo is nullable, matching the types
        /// of UrlApplication's ID and OrderNo.
        /// </summary>
        public int ApplicationID { get; set; }
        public Nullable<int> ApplicationOrderNo { get; set; }
        public string ApplicationUrl { get; set; }
        public string ApplicationFolderPath { get; set; }
        public string ApplicationFolderName { get; set; }
        public string ApplicationIcon { get; set; }
    }
}
