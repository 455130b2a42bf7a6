/*
 * Record of one error message with the time it was logged and a user id.
 */
using System;
using System.Web;

namespace Re3ayaApp.Models
{
    public class SystemErrorLog
    {

        public int ID { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime ErrorTime { get; set; }
        public string UserId { get; set; }
    }
}
