// Plain stand-in for the push service (Firebase's HTTP send) and the SMS gateway that
// src/Classes/PushNotification.cs posts to; neither can be reached from this machine. The
// appSettings FirebasePushUrl and SmsGatewayUrl of Web.config point at it, and run.sh starts it
// with the site:
//   mono PushSmsServer.exe <listener prefix> <record file>
// It delivers nothing. It appends each push (tokens, title, body) and each SMS (number, text) to the
// record file, one JSON line each, and answers as the callers expect: a push with the count of its
// tokens, an SMS with code 1901 (sent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace PushSmsServer
{
    public static class Program
    {
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try
                {
                    answer = Handle(context.Request, args[1]);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 400;
                    answer = Json.Serialize(new { error = e.Message });
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Handle(HttpListenerRequest request, string recordFile)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var data = Json.Deserialize<Dictionary<string, object>>(body);
            object record, answer;
            if (request.Url.AbsolutePath.EndsWith("/fcm/send"))
            {
                // { registration_ids: [tokens], notification: { title, body, ... }, data }
                var tokens = ((IEnumerable)data["registration_ids"]).Cast<object>().Select(Convert.ToString).ToArray();
                var notification = (IDictionary<string, object>)data["notification"];
                record = new { Kind = "push", Tokens = tokens, Title = notification["title"], Body = notification["body"] };
                answer = new { success = tokens.Length, failure = 0 };
            }
            else
            {
                // { Username, password, language, sender, Mobile, message }
                record = new { Kind = "sms", Number = data["Mobile"], Text = data["message"] };
                answer = new { code = 1901 };
            }
            File.AppendAllText(recordFile, Json.Serialize(record) + "\n");
            return Json.Serialize(answer);
        }
    }
}
