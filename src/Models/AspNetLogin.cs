/*
 * Records one login event that links a client user and a technical user, with a boolean login type
 * and its time.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class AspNetLogin
    {
        public int ID { get; set; }
        public string ClientUserId { get; set; }
        public string TechnicalUserId { get; set; }
        public bool LoginType { get; set; }
        public System.DateTime Time { get; set; }
    }
}
