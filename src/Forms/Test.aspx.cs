/*
 * On every load, sends one fixed push notification through Firebase to every device session still
 * logged in.
 */
using Re3ayaApp.Classes;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Re3ayaApp.Forms
{
    public partial class Test : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Re3ayaDB db = new Re3ayaDB();
            // Picks tokens from device rows with ID above 3 and no LogoutTime.
            var deviceTokens =
      db.AspNetUserDevices.Where(
  r => r.ID > 3 && r.LogoutTime == null
  ).Select(r => r.TokenKey).ToArray();

           
            // The anonymous object supplies the notification's message, url and title fields.
            PushNotification.SendNotificationFromFirebaseCloud(deviceTokens, "Test Notification 3", "Test Notification Body Google", new
            {
                message = "Test Notification Body Google",
                url = "https://www.google.com.eg/",
                title = "http://demo.example/assets-custom/images/img/Avatar-512.png"
            });
        }

        
    }
}
