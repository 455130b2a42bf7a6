/*
 * Entity for an application entry: title, folder path and name, logo, icon, URL and an optional
 * sort position, plus the UrlAuthorization records that refer to it.
 */
using System;
using System.Collections.Generic;

namespace Re3ayaApp.Models
{
    public class UrlApplication
    {
        public UrlApplication()
        {
            this.UrlAuthorizations = new HashSet<UrlAuthorization>();
        }

        public int ID { get; set; }
        public string Title { get; set; }
        public string FolderPath { get; set; }
        public string FolderName { get; set; }
        public string Logo { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// OrderNo is nullable, so sorting needs a rule for entries that have no value.
        /// </summary>
        public Nullable<int> OrderNo { get; set; }
        public string Url { get; set; }
    
        public virtual ICollection<UrlAuthorization> UrlAuthorizations { get; set; }
    }
}
