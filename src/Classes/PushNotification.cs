/*
 * Sends push notifications through Firebase Cloud Messaging and activation codes through an SMS
 * gateway. The instance SendNotification overloads read the tokens of a user's devices that have
 * no logout time. They pass those tokens, with a title, a body and a data object, to the static
 * SendNotificationFromFirebaseCloud, which posts one JSON request and returns the raw reply text.
 * PushFirebase takes tokens directly and builds its data object from the two nested enums.
 * SendActivationCode uses no database and judges success only by the gateway's reply code.
 */
using Newtonsoft.Json;
using Re3ayaApp.Models;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace Re3ayaApp.Classes
{
    public class PushNotification
    {
        #region Constructor Declaration

        /// <summary>
        /// Each instance creates its own Re3ayaDB; only the two SendNotification overloads read
        /// from it.
        /// </summary>
        private readonly Re3ayaDB _db;
        public PushNotification()
        {
            this._db = new Re3ayaDB();
        }

        #endregion Constructor Declaration

        #region Methods Declaration

        #region Firebase

        private static readonly Uri FireBasePushNotificationsURL = new Uri("https://fcm.googleapis.com/fcm/send");

        /// <summary>
        /// Sent on every Firebase request as the Authorization header value, after the "key="
        /// prefix.
        /// </summary>
        private static string ServerKey = "YOUR_FCM_SERVER_KEY";

        public void SendNotification(int NotificationTypeID, string FromUserId, string ToUserId)
        {
            // Single throws InvalidOperationException when zero rows, or more than one, have this
            // ID, so nothing is sent for an unknown type.
            var item = this._db.NotificationTypes.Single(r => r.ID == NotificationTypeID);
            // Only devices still signed in get the push; a user with none yields an empty array,
            // and the send returns "-1" without any request.
            var DeviceKeys = this._db.AspNetUserDevices.Where(r => r.UserId == ToUserId && !r.LogoutTime.HasValue).Select(r => r.TokenKey).ToArray();
            // NotificationTitleAr becomes the title; the type's message is sent as the body and
            // again inside data, next to the redirect URL.
            SendNotificationFromFirebaseCloud(DeviceKeys, item.NotificationTitleAr, item.NotificationMessage, new { Message = item.NotificationMessage, RedirectUrl = item.RedirectionPageUrl });
        }

        /// <summary>
        /// Sends fixed title and message text, with only the given key in the data object, to the
        /// user's signed-in devices.
        /// </summary>
        public void SendNotification(string _userId, string notificationKey)
        {

            var DeviceKeys = this._db.AspNetUserDevices.Where(r => r.UserId == _userId && !r.LogoutTime.HasValue).Select(r => r.TokenKey).ToArray();
            var _data = new { Notification_Type = notificationKey };
            SendNotificationFromFirebaseCloud(DeviceKeys, "Title1", "Message1", _data);
        }

        public void PushFirebase(string[] Token, string Title, string Message, FirebaseNotificationKey key, FirebaseNotificationType type)
        {
            // Enum members travel as their names via ToString, so renaming one changes the
            // Notification_Type or CLick_Action text the receiving app sees.
            SendNotificationFromFirebaseCloud(Token, Title, Message, new { Notification_Type = key.ToString(), CLick_Action = type.ToString(), OpenMain = true, Priority = "high", Sound = "default", PopUpMessage = Message, NotificationTitle = Title });
        }

        /// <summary>
        /// Returns "-1" when the token array is empty and otherwise the raw reply body; a null
        /// array throws at the Length check.
        /// </summary>
        public static string SendNotificationFromFirebaseCloud(string[] deviceTokens, string title, string body, object data)
        {
            var Result = "-1";
            if (deviceTokens.Length == 0)
                return Result;

            // The target comes from the FirebasePushUrl app setting; if the setting is missing,
            // this is null and WebRequest.Create throws.
            var webAddr = ConfigurationManager.AppSettings["FirebasePushUrl"];

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(webAddr);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, "key=" + ServerKey);
            httpWebRequest.Method = "POST";

            using (var streamWriter = new System.IO.StreamWriter(httpWebRequest.GetRequestStream()))
            {
                // All tokens go in one request through registration_ids. The data object is
                // serialized as given, so its property names reach the device unchanged.
                var pushNotification = new
                {
                    registration_ids = deviceTokens,
                    notification = new
                    {
                        sound = "default",
                        body,
                        title,
                        content_available = true,
                        priority = "high",
                        badge = "0",
                        icon = "https://www.google.com.eg/"
                    },

                    data
                };
                string json = JsonConvert.SerializeObject(pushNotification);

                streamWriter.Write(json);
                // Disposing the writer closes the request stream, which has to happen before
                // GetResponse sends the request.
                streamWriter.Flush();
            }

            // GetResponse throws WebException on an error status, so a rejected push surfaces as
            // an exception, not as a return value.
            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
            {
                Result = streamReader.ReadToEnd();
            }

            return Result;
        }

        #endregion Firebase

        #region Sms

        /// <summary>
        /// Only the numeric code is taken from the gateway's JSON reply.
        /// </summary>
        public class SmsResult
        {
            public int code { get; set; }
        }

        /// <summary>
        /// Posts one SMS through the gateway named by the SmsGatewayUrl setting and returns true
        /// only when the reply carries the expected code.
        /// </summary>
        public static bool SendActivationCode(string Mobile, string message)
        {
            var SmsResult = new SmsResult();

            // On an empty string, Any() is false, no request is made, code stays 0 and the method
            // returns false; a null number throws.
            if (Mobile.Any())
            {
                var ModelData = new
                {
                    Username = "YOUR_SMS_USERNAME",
                    password = "YOUR_SMS_PASSWORD",
                    language = 2,
                    sender = "SENDER",
                    Mobile,
                    message
                };
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The same values go both into the query string, inserted as they are, and,
                // serialized, into the JSON body.
                string urlparameter = $"{ConfigurationManager.AppSettings["SmsGatewayUrl"]}?Username=YOUR_SMS_USERNAME&password=YOUR_SMS_PASSWORD&language=2&sender=SENDER&Mobile={Mobile}&message={message}";

                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] data = encoding.GetBytes(serializer.Serialize(ModelData));
                HttpWebRequest httpWReq = WebRequest.Create(urlparameter) as HttpWebRequest;


                httpWReq.Method = "POST";
                httpWReq.ContentType = "application/json";
                httpWReq.ContentLength = data.Length;
                httpWReq.Expect = "application/json";
                httpWReq.GetRequestStream().Write(data, 0, data.Length);
                HttpWebResponse webResponse = httpWReq.GetResponse() as HttpWebResponse;
                using (StreamReader sr = new System.IO.StreamReader(webResponse.GetResponseStream()))
                {
                    SmsResult = serializer.Deserialize<SmsResult>(sr.ReadToEnd());
                }
            }

            // Any code other than exactly 1901, including a reply without one that leaves 0, gives
            // false.
            if (SmsResult.code != 1901)
                return false;

            return true;
        }

        #endregion Sms

        #endregion Methods Declaration

        /// <summary>
        /// Member names are sent as Notification_Type by PushFirebase.
        /// </summary>
        public enum FirebaseNotificationKey
        {
            Vacations,
            Decisions,
            Notifications,
            Permissions,
            Missions,
            Attendance,
            Logout,
            Profile,
            Holiday,
            Salary,
        }

        /// <summary>
        /// Member names are sent as CLick_Action by PushFirebase.
        /// </summary>
        public enum FirebaseNotificationType
        {
            Requests,
            Approves,
        }
    }
}
