/*
 * Reads and updates users' in-app notifications. The Rtc classes are data shapes: single items, a
 * page of items with counts, and day groups for the full notifications page. The read methods turn
 * rows from _db.sp_GetEmployeeNotification into items with a formatted message, icons and ar-EG
 * dates, newest Id first. The write methods stamp HiddenTime or ReadingTime on
 * NotificationTransactions rows of the user captured in the constructor, then save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using System.Data.Entity;
using Re3ayaApp.Models;

namespace Re3ayaApp.Classes
{
    /// <summary>
    /// One dropdown entry; InsertionDate is already display text, and Index is the row's position
    /// in the procedure result before sorting.
    /// </summary>
    public class RtcNotificationItem
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string PageUrl { get; set; }
        public string NotificationMessage { get; set; }
        public string NotificationRecieverId { get; set; }
        public string NotificationIcon { get; set; }
        public string ReadIcon { get; set; }
        public bool IsHidien { get; set; }
        public bool IsRead { get; set; }
        public string EmployeeImage { get; set; }
        public string EmployeeName { get; set; }
        public string InsertionDate { get; set; }
    }
    /// <summary>
    /// Holds a page of at most ten items plus counts taken over the whole list: not hidden, not
    /// read, and total.
    /// </summary>
    public class RtcReturnNotification
    {
        public List<RtcNotificationItem> EmployeeNotificationList { get; set; }
        public int UnHideCount { get; set; }
        public int UnReadCount { get; set; }
        public int UnAllCount { get; set; }
    }

    /// <summary>
    /// Like RtcNotificationItem, but it keeps the raw InsertionDate for grouping by day alongside
    /// its formatted text.
    /// </summary>
    public class RtcNotificationPageItem
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string PageUrl { get; set; }
        public string NotificationMessage { get; set; }
        public string NotificationRecieverId { get; set; }
        public string NotificationIcon { get; set; }
        public string ReadIcon { get; set; }
        public bool IsHidien { get; set; }
        public bool IsRead { get; set; }
        public string EmployeeImage { get; set; }
        public string EmployeeName { get; set; }
        public DateTime InsertionDate { get; set; }
        public string InsertionDateFormat { get; set; }
    }
    /// <summary>
    /// One calendar day of notifications; AllNotificationCount repeats the user's overall total in
    /// every day object.
    /// </summary>
    public class RtcReturnNotificationPage
    {
        public int AllNotificationCount { get; set; }
        public DateTime NotificationDate { get; set; }
        public string NotificationDateFormat { get; set; }
        public int AllDayNotificationListCount { get; set; }
        public List<RtcNotificationPageItem> AllDateNotificationList { get; set; }
    }
    public class RtcNotificationTransactionUser
    {
        public string NotifierUserId { get; set; }
        public string NotificationRecieverUserId { get; set; }

        public DateTime NotificationTime { get; set; }
        public int NotificationTypeID { get; set; }
        public int PatientVisitID { get; set; }
        public int PatientVisitResidenceID { get; set; }
        public int PatientVisitMedicalRecordID { get; set; }

        public int Parameter1 { get; set; }
        public int Parameter2 { get; set; }
    }
    /// <summary>
    /// Same data as RtcNotificationTransactionUser, but addressed to a list of receivers and keyed
    /// by a Guid.
    /// </summary>
    public class RtcNotificationTransaction
    {
        public Guid ID { get; set; }
        public string NotifierUserId { get; set; }
        public List<string> NotificationRecieverUserIds { get; set; }
        public int NotificationTypeID { get; set; }
        public int PatientVisitID { get; set; }
        public int PatientVisitResidenceID { get; set; }
        public int PatientVisitMedicalRecordID { get; set; }

        public DateTime NotificationTime { get; set; }

        public int Parameter1 { get; set; }
        public int Parameter2 { get; set; }
    }
    public class RtcAspNetUserDevice
    {
        public string DeviceId { get; set; }
        public int DeviceType { get; set; }
        public string TokenKey { get; set; }
        public string UserId { get; set; }
    }
    public class SharedNotification
    {
        private readonly Re3ayaDB _db;
        /// <summary>
        /// Read once at construction, so every write method acts for the user of the request that
        /// created the instance.
        /// </summary>
        private readonly string _userId;

        public SharedNotification()
        {
            this._db = new Re3ayaDB();
            // Needs a live request: outside one, HttpContext.Current is null and this line throws.
            this._userId = HttpContext.Current.User.Identity.GetUserId();
        }

        /// <summary>
        /// Returns page index of the given user's list, ten per page, with the last page pulled
        /// back so it stays full when possible.
        /// </summary>
        public RtcReturnNotification GetNotification(int index, string userid)
        {
            string url = "";
            // The page number becomes an offset: page 2 starts at item 20.
            index = index * 10;
            // Index is set in procedure order before the sort by Id descending, so it need not
            // match the position in the returned list.
            var items = _db.sp_GetEmployeeNotification(userid).Select((r, i) => new RtcNotificationItem()
            {
                Index = i,
                Id = r.NotificationTransactionID,
                TypeId = r.NotificationTypeID,
                PageUrl = r.RedirectionPageUrl,
                NotificationMessage = string.Format(r.NotificationTypeMessage, r.Parameter1),
                NotificationRecieverId = r.NotificationRecieverUserId,
                NotificationIcon = (string.IsNullOrEmpty(r.NotificationIcon) ? "fa-check" : r.NotificationIcon),
                ReadIcon = (r.ReadingTime.HasValue ? "fa-check" : "fa-dot-circle-o"),
                IsHidien = (r.HiddenTime.HasValue),
                IsRead = (r.ReadingTime.HasValue),
                EmployeeImage = !string.IsNullOrEmpty(r.SenderImageUrl) ? url + r.SenderImageUrl.Replace("~", "") : "../assets-custom/images/boy.png",
                EmployeeName = r.SenderFullName,
                InsertionDate = r.InsertionDate.Date < DateTime.Now.Date ? r.InsertionDate.ToString("dd MMM", new System.Globalization.CultureInfo("ar-EG")) + " ,الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG")) : "اليوم الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG"))
            }).OrderByDescending(r => r.Id).ToList();

            // With 25 items, page 2 gives offset 20, and 25 < 30 moves it to 15, returning items
            // 15–24. With 8 items, the offset becomes -2 and is clamped to 0 below.
            if (items.Count < index + 10)
                index = items.Count - 10;

            if (index < 0)
                index = 0;

            RtcReturnNotification _dta = new RtcReturnNotification();
            _dta.EmployeeNotificationList = items.Skip(index).Take(10).ToList();
            // These counts cover the whole list, not just the returned page.
            _dta.UnHideCount = items.Count(r => !r.IsHidien);
            _dta.UnReadCount = items.Count(r => !r.IsRead);
            _dta.UnAllCount = items.Count();

            return _dta;
        }
        /// <summary>
        /// Groups the current user's notifications by calendar day and pages over days, ten days
        /// per page, not ten items.
        /// </summary>
        public List<RtcReturnNotificationPage> GetNotificationPage(int index)
        {
            string url = "";
            index = index * 10;


            List<RtcReturnNotificationPage> _data = new List<RtcReturnNotificationPage>();

            var items = _db.sp_GetEmployeeNotification(this._userId).Select((r, i) => new RtcNotificationPageItem()
            {
                Index = i,
                Id = r.NotificationTransactionID,
                TypeId = r.NotificationTypeID,
                PageUrl = r.RedirectionPageUrl,
                NotificationMessage = string.Format(r.NotificationTypeMessage, r.Parameter1),
                NotificationRecieverId = r.NotificationRecieverUserId,
                NotificationIcon = (string.IsNullOrEmpty(r.NotificationIcon) ? "fa-check" : r.NotificationIcon),
                ReadIcon = (r.ReadingTime.HasValue ? "fa-check" : "fa-dot-circle-o"),
                IsHidien = (r.HiddenTime.HasValue),
                IsRead = (r.ReadingTime.HasValue),
                EmployeeImage = !string.IsNullOrEmpty(r.SenderImageUrl) ? url + r.SenderImageUrl.Replace("~", "") : "../assets-custom/images/boy.png",
                EmployeeName = r.SenderFullName,
                InsertionDate = r.InsertionDate,
                InsertionDateFormat = r.InsertionDate.Date < DateTime.Now.Date ? r.InsertionDate.ToString("dd MMM", new System.Globalization.CultureInfo("ar-EG")) + " ,الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG")) : "اليوم الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG"))
            }).OrderByDescending(r => r.Id).ToList();

            // Days follow the order in which they first appear in the Id-descending list.
            List<DateTime> _dates = items.AsEnumerable().Select(x => x.InsertionDate.Date).Distinct().ToList();

            for (int i = 0; i < _dates.Count; i++)
            {
                var _day = new RtcReturnNotificationPage();
                // The same overall total is put on every day.
                _day.AllNotificationCount = items.Count;
                _day.NotificationDate = _dates[i];
                _day.NotificationDateFormat = _dates[i].ToShortDateString();
                _day.AllDayNotificationListCount = items.Where(x => x.InsertionDate.Date == _dates[i]).Count();
                // Copies each matching item, so a day's list holds objects separate from items.
                _day.AllDateNotificationList = items.Where(x => x.InsertionDate.Date == _dates[i]).Select(x => new RtcNotificationPageItem()
                {
                    Id = x.Id,
                    Index = x.Index,
                    TypeId = x.TypeId,
                    PageUrl = x.PageUrl,
                    NotificationMessage = x.NotificationMessage,
                    NotificationRecieverId = x.NotificationRecieverId,
                    NotificationIcon = x.NotificationIcon,
                    ReadIcon = x.ReadIcon,
                    IsHidien = x.IsHidien,
                    IsRead = x.IsRead,
                    EmployeeImage = x.EmployeeImage,
                    EmployeeName = x.EmployeeName,
                    InsertionDate = x.InsertionDate,
                    InsertionDateFormat = x.InsertionDateFormat
                }).ToList();

                _data.Add(_day);
            }

            // Same clamp as GetNotification, counted in days: with 12 days, page 1 gives offset
            // 10, which moves to 2, so days 2–11 are returned.
            if (_data.Count < index + 10)
                index = _data.Count - 10;

            if (index < 0)
                index = 0;

            return _data.Skip(index).Take(10).ToList();

        }

        /// <summary>
        /// Returns every notification for the user without paging. Only Id, EmployeeName,
        /// NotificationMessage and InsertionDate are set.
        /// </summary>
        public List<RtcNotificationItem> BindallNofification(string userid)
        {

            List<RtcNotificationItem> items = _db.sp_GetEmployeeNotification(userid).Select((r, i) => new RtcNotificationItem()
            {
                Id = r.NotificationTransactionID,
                EmployeeName = string.Format("<img src=\"{0}\" style=\"width:30px;height:30px;border-radius:100%;\" class=\"img-rounded\" alt=\"{1}\"> {1}",
                System.Web.VirtualPathUtility.ToAbsolute((string.IsNullOrEmpty(r.SenderImageUrl) ? "~/assets-custom/images/boy.png" : r.SenderImageUrl)),
                HttpUtility.HtmlEncode(r.SenderJobTitle + " - " + r.SenderFullName)),
                NotificationMessage = string.Format(r.NotificationTypeMessage, r.Parameter1),
                InsertionDate = r.InsertionDate.Date < DateTime.Now.Date ? r.InsertionDate.ToString("dd MMM", new System.Globalization.CultureInfo("ar-EG")) + " ,الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG")) : "اليوم الساعة " + r.InsertionDate.ToString("hh:mm tt", new System.Globalization.CultureInfo("ar-EG"))
            }).OrderByDescending(r => r.Id).ToList();
            return items;

        }

        public int HideNotification(int notificationid)
        {
            // First throws InvalidOperationException when no row has this ID for the captured
            // user, so another user's notification cannot be hidden here.
            NotificationTransaction _notify = _db.NotificationTransactions.First(r => r.ID == notificationid && r.NotificationRecieverUserId == _userId);
            _notify.HiddenTime = DateTime.Now;
            // Returns the number of rows saved.
            return _db.SaveChanges();
        }
        /// <summary>
        /// Marks every unread notification of the captured user as read and returns the saved row
        /// count.
        /// </summary>
        public int ClearNotificationCount()
        {
            int Result = 0;
            List<NotificationTransaction> _notifies = _db.NotificationTransactions.Where(r => r.NotificationRecieverUserId == _userId && !r.ReadingTime.HasValue).ToList();
            // When nothing is unread, SaveChanges is skipped and 0 is returned.
            if (_notifies.Count > 0)
            {
                for (int i = 0; i < _notifies.Count; i++) _notifies[i].ReadingTime = DateTime.Now;
                Result = _db.SaveChanges();
            }
            return Result;
        }
        public int ReadNotification(int notificationid)
        {
            // The same ownership filter as HideNotification applies; a missing or foreign ID
            // throws.
            NotificationTransaction _notify = _db.NotificationTransactions.First(r => r.ID == notificationid && r.NotificationRecieverUserId == _userId);
            _notify.ReadingTime = DateTime.Now;
            return _db.SaveChanges();
        }
        /// <summary>
        /// Stamps HiddenTime on all of the captured user's visible notifications; already-hidden
        /// rows keep their first time.
        /// </summary>
        public int HideAllNotification(string userid)
        {
            var hide = _db.NotificationTransactions.Where(r => r.NotificationRecieverUserId == _userId && !r.HiddenTime.HasValue).ToList();
            foreach (var item in hide)
            {
                item.HiddenTime = DateTime.Now;
            }
            return _db.SaveChanges();
        }
        /// <summary>
        /// Same effect as ClearNotificationCount, but SaveChanges is always called; with nothing
        /// unread, it saves no rows.
        /// </summary>
        public int ReadAllNotification(string userid)
        {
            var unread = _db.NotificationTransactions.Where(r => r.NotificationRecieverUserId == _userId && !r.ReadingTime.HasValue).ToList();
            foreach (var item in unread)
            {
                item.ReadingTime = DateTime.Now;
            }
            return _db.SaveChanges();
        }
    }
}
