/*
 * Links a UrlAuthorizationID to a role id and a user id, with navigation to the matching
 * AspNetRole and AspNetUser.
 */
namespace Re3ayaApp.Models
{
    public class UrlAuthorizationDetail
    {
        public int ID { get; set; }
        public int UrlAuthorizationID { get; set; }
        public string RoleId { get; set; }
        public string UserId { get; set; }
    
        public virtual AspNetRole AspNetRole { get; set; }
        public virtual AspNetUser AspNetUser { get; set; }
    }
}
