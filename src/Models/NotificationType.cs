/*
 * Describes a kind of notification: English and Arabic titles, a message, a page URL to redirect
 * to, an icon and an image type. Every notification transaction of this kind points back to it.
 */
namespace Re3ayaApp.Models
{
    using System.Collections.Generic;
    
    public partial class NotificationType
    {
        public NotificationType()
        {
            this.NotificationTransactions = new HashSet<NotificationTransaction>();
        }
    
        public int ID { get; set; }
        public string NotificationTitleEn { get; set; }
        public string NotificationTitleAr { get; set; }
        public string NotificationMessage { get; set; }
        public string RedirectionPageUrl { get; set; }
        public string NotificationIcon { get; set; }
        /// <summary>
        /// This is a byte code. Nothing in this class maps its values to meanings.
        /// </summary>
        public byte NotificationImageType { get; set; }
    
        public virtual ICollection<NotificationTransaction> NotificationTransactions { get; set; }
    }
}
