/*
 * Represents a role, keyed by a string Id and carrying a name, that links to the users holding it
 * and to its URL authorization details.
 */
namespace Re3ayaApp.Models
{
    using System.Collections.Generic;
    
    public partial class AspNetRole
    {
        public AspNetRole()
        {
            // Both collections start as empty sets, so a new role can have details or users added
            // without a null check.
            this.UrlAuthorizationDetails = new HashSet<UrlAuthorizationDetail>();
            this.AspNetUsers = new HashSet<AspNetUser>();
        }
    
        public string Id { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<UrlAuthorizationDetail> UrlAuthorizationDetails { get; set; }
        public virtual ICollection<AspNetUser> AspNetUsers { get; set; }
    }
}
