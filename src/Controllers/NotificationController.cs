/*
 * Exposes the current user's notifications over HTTP by passing each request to one
 * SharedNotification instance and wrapping its return value in Ok. GetNotification,
 * BindallNofification, HideAllNotification and ReadAllNotification pass along the signed-in user's
 * ID. GetNotificationPage, HideNotification, ReadNotification and ClearNotificationCount pass only
 * their argument or nothing, so any per-user scoping for them rests inside SharedNotification.
 */
using Microsoft.AspNet.Identity;
using Re3ayaApp.Classes;
using Re3ayaApp.Models;
using System.Web;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    [Authorize]
    public class NotificationController : ApiController
    {
        /// <summary>
        /// Created for each controller instance and shared by all of its actions.
        /// </summary>
        readonly SharedNotification _sharedNotification;
        public NotificationController()
        {
            _sharedNotification = new SharedNotification();
        }

        [HttpGet]
        [Route("api/Notification/GetNotification")]
        public IHttpActionResult GetNotification(int index)
        {
            return Ok(_sharedNotification.GetNotification(index, User.Identity.GetUserId()));
        }


        [HttpGet]
        [Route("api/Notification/GetNotificationPage")]
        public IHttpActionResult GetNotificationPage(int index)
        {
            return Ok(_sharedNotification.GetNotificationPage(index));
        }

        [HttpGet]
        [Route("api/Notification/BindallNofification")]
        public IHttpActionResult BindallNofification()
        {
            return Ok(_sharedNotification.BindallNofification(User.Identity.GetUserId()));
        }

        [HttpPost]
        [Route("api/Notification/HideNotification")]
        public IHttpActionResult HideNotification(int notificationid)
        {
            return Ok(_sharedNotification.HideNotification(notificationid));
        }
        [HttpPost]
        [Route("api/Notification/ClearNotificationCount")]
        public IHttpActionResult ClearNotificationCount()
        {
            return Ok(_sharedNotification.ClearNotificationCount());
        }
        [HttpPost]
        [Route("api/Notification/ReadNotification")]
        public IHttpActionResult ReadNotification(int notificationid)
        {
            return Ok(_sharedNotification.ReadNotification(notificationid));
        }
        [HttpPost]
        [Route("api/Notification/HideAllNotification")]
        public IHttpActionResult HideAllNotification()
        {
            return Ok(_sharedNotification.HideAllNotification(User.Identity.GetUserId()));
        }

        [HttpPost]
        [Route("api/Notification/ReadAllNotification")]
        public IHttpActionResult ReadAllNotification()
        {
            return Ok(_sharedNotification.ReadAllNotification(User.Identity.GetUserId()));
        }

    }
}
