/*
 * Records which system language a user chose, with the time that choice was inserted.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class AspNetUserLanguage
    {
        public int ID { get; set; }
        public string UserId { get; set; }
        public int SystemLanguageID { get; set; }
        public System.DateTime InsertionDate { get; set; }
    }
}
