/*
 * Sends a parameterless sendnotification call to every client connected to this hub, from code
 * that is not itself running inside a hub connection.
 */
using Microsoft.AspNet.SignalR;

namespace Re3ayaApp.Classes
{
    public class NotificationHub:Hub
    {
        public static void CallNotification()
        {
            IHubContext context = GlobalHost.ConnectionManager.GetHubContext<NotificationHub>();
            context.Clients.All.sendnotification();
        }
    }
}
