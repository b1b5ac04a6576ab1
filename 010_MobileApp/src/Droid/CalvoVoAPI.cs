/*
 * Implements the shared ICalvoVoAPI contract on Android by forwarding each call to the SOAP proxy
 * in MobileApp.Droid.WebReference. The assembly-level Dependency attribute registers it, so
 * Xamarin.Forms DependencyService can hand it to shared code. Every proxy call here is synchronous
 * and blocks until the service answers. The msg and validToken out values are filled by the proxy
 * and passed straight back for the caller to check. Token methods expect the Guid issued at login
 * as CurrentToken, while the lesson and video lookups by id take no token.
 */
using MobileApp.Droid;
using MobileApp.Interfaces;
using MobileApp.ProfileEntities;
using MobileApp.KnowledgeBaseEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Droid.WebReference;

[assembly: Xamarin.Forms.Dependency(typeof(CalvoVoAPI))]
namespace MobileApp.Droid
{
    /// <summary>
    /// Thin wrapper over the SOAP service. Each call builds a new CalvoVoWS client and copies the
    /// service types into the Mobile_ types the shared code uses.
    /// </summary>
    public class CalvoVoAPI : ICalvoVoAPI
    {
        //==========账户相关==========//
        public bool IsOtherLogin(int accountId, int contactId)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            // Nothing is cached, so each check is a fresh round trip to the service.
            return webservice.IsOtherLogin(accountId, contactId);
        }

        public bool CheckLogin(string username, string password, out string msg)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            // msg comes back exactly as the service wrote it, and this wrapper adds no text of its
            // own.
            return webservice.CheckLogin(username, password, out msg);
        }

        public Mobile_User UserLogin(string username, string password, out string msg)
        {
            // Only the five login fields below are copied. ContactName, ContactEmail and
            // ContactMobile stay unset here and are filled only by GetStudent, on a separate
            // Mobile_User.
            Mobile_User user = new Mobile_User();
            CalvoVoWS webservice = new CalvoVoWS();
            CalvoVoWS_User wUser = webservice.UserLogin(username, password, out msg);

            user.CurrentToken = wUser.CurrentToken;
            user.AccountId = wUser.AccountId;
            user.ContactId = wUser.ContactId;
            user.Username = wUser.Username;
            user.Password = wUser.Password;

            return user;
        }

        public void UserLogout(int accountId, int contactId)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            // No result or message is returned, so the caller sees a failed logout only as an
            // exception thrown out of the proxy.
            webservice.UserLogout(accountId, contactId);
        }

        public bool CheckToken(Guid tokenId, out string msg)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            return webservice.CheckToken(tokenId, out msg);
        }

        public Mobile_User GetStudent(Guid tokenId, out bool validToken, out string msg)
        {
            Mobile_User user = new Mobile_User();
            CalvoVoWS webservice = new CalvoVoWS();
            Profile_Contact contact = webservice.GetStudent(tokenId, out validToken, out msg);
            // Joins the names with one space, e.g. "Ann" and "Lee" give "Ann Lee". A null part
            // concatenates as empty, so a missing LastName leaves "Ann " with a trailing space.
            user.ContactName = contact.FirstName + " " + contact.LastName;
            user.ContactEmail = contact.Email;
            user.ContactMobile = contact.Mobile;
            return user;
        }

        public List<Mobile_Membership> GetValidMembersIncludeFutureByAccount(Guid tokenId, out bool validToken, out string msg)
        {
            List<Mobile_Membership> members = new List<Mobile_Membership>();
            CalvoVoWS webservice = new CalvoVoWS();

            var wsMembers = webservice.GetValidMembersIncludeFutureByAccount(tokenId, out validToken, out msg);
            // Rows are mapped in the order the service returns them. No sorting or filtering
            // happens here, so future memberships come through as sent.
            foreach(var wsMember in wsMembers.ToList())
            {
                Mobile_Membership member = new Mobile_Membership();
                member.Id = wsMember.Id;
                member.MemberTypeName = wsMember.MemberTypeName;
                // The service's StartDay and ExpireDay are renamed to StartDate and ExpiryDate,
                // and the values are copied unchanged.
                member.StartDate = wsMember.StartDay;
                member.ExpiryDate = wsMember.ExpireDay;
                members.Add(member);
            }
            return members ;
        }

        //==========获取知识库【书籍、章节、视频】==========//
        public List<Mobile_Book> GetValidBooks(Guid tokenId, out bool validToken, out string msg)
        {
            List<Mobile_Book> books = new List<Mobile_Book>();
            CalvoVoWS webservice = new CalvoVoWS();
            var wsBooks = webservice.GetValidBooks(tokenId, out validToken, out msg);
            foreach (var wsBook in wsBooks.ToList())
            {
                Mobile_Book book = new Mobile_Book();
                book.Id = wsBook.Id;
                book.Name = wsBook.Name;
                // isUsing is copied as is, and books are not filtered by it here.
                book.isUsing = wsBook.isUsing;
                books.Add(book);
            }
            return books;
        }

        public List<Mobile_Lesson> GetLessonsByBook(int bookId)
        {
            List<Mobile_Lesson> lessons = new List<Mobile_Lesson>();
            CalvoVoWS webservice = new CalvoVoWS();
            var wsLessons = webservice.GetLessonsByBook(bookId);
            foreach (var wsLesson in wsLessons.ToList())
            {
                Mobile_Lesson lesson = new Mobile_Lesson();
                lesson.Id = wsLesson.Id;
                // BookId is taken from the argument, not from the service row, so every lesson
                // returned carries the requested bookId.
                lesson.BookId = bookId;
                lesson.Name = wsLesson.Name;
                lessons.Add(lesson);
            }
            return lessons;
        }

        public List<Mobile_Video> GetVideosByLesson(int lessonId)
        {
            List<Mobile_Video> videos = new List<Mobile_Video>();
            CalvoVoWS webservice = new CalvoVoWS();
            var wsVideos = webservice.GetVideosByLesson(lessonId);
            foreach (var wsVideo in wsVideos.ToList())
            {
                Mobile_Video video = new Mobile_Video();
                video.Id = wsVideo.Id;
                video.VideoType = wsVideo.VideoType;
                video.Title = wsVideo.Title;
                // Sequence is copied but not used for ordering, so videos keep the order the
                // service returns.
                video.Sequence = wsVideo.Sequence;
                videos.Add(video);
            }
            return videos;
        }

        public string GetVideosUrlByVideoId(int videoId, Guid tokenId, out bool validToken, out string msg)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            // The play URL is returned exactly as the service sends it, with no local check of
            // validToken.
            return webservice.GetVideosUrlByVideoId(videoId, tokenId, out validToken, out msg);
        }

        public List<Mobile_LessonHistory> GetVideoPlayHistory(Guid tokenId, out bool validToken, out string msg)
        {
            List<Mobile_LessonHistory> records = new List<Mobile_LessonHistory>();
            CalvoVoWS webservice = new CalvoVoWS();
            var wsRecords = webservice.GetVideoPlayHistory(tokenId, out validToken, out msg);
            foreach(var wsRecord in wsRecords.ToList())
            {
                Mobile_LessonHistory record = new Mobile_LessonHistory();
                record.LessonId = wsRecord.LessonId;
                record.LessonName = wsRecord.LessonName;
                record.PlayedSeconds = wsRecord.PlayedSeconds;
                record.LastPlayTime = wsRecord.LastPlayTime;
                records.Add(record);
            }
            return records;
        }

        public string RecordVideoTime(int videoId, int recordId, decimal seconds, Guid tokenId, out bool validToken, out string msg)
        {
            CalvoVoWS webservice = new CalvoVoWS();
            // Sends the seconds for this videoId and recordId, and returns the service's string
            // result untouched.
            return webservice.RecordVideoTime(videoId, recordId, seconds, tokenId, out validToken, out msg);
        }

        public List<Mobile_Lesson> GetRecentUpdatedLessons()
        {
            List<Mobile_Lesson> lessons = new List<Mobile_Lesson>();
            CalvoVoWS webservice = new CalvoVoWS();
            var wsLessons = webservice.GetRecentUpdatedLessons();
            foreach (var wsLesson in wsLessons.ToList())
            {
                Mobile_Lesson lesson = new Mobile_Lesson();
                lesson.Id = wsLesson.Id;
                // BookId comes from the row's ParentCategoryId here, because no book id is passed
                // in, unlike GetLessonsByBook.
                lesson.BookId = wsLesson.ParentCategoryId;
                lesson.Name = wsLesson.Name;
                lessons.Add(lesson);
            }
            return lessons;
        }
    }
}
