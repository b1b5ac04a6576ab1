using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microcharts;
using Newtonsoft.Json;
using SQLite;

namespace MobileApp
{
    [Preserve(AllMembers = true)]
    public partial class Entity
    {
        /// <summary>
        /// Explicit numbers stay fixed even if the members are reordered.
        /// </summary>
        public enum BillType
        {
            Buffet = 0,
            Diningroom = 1
        }

        public enum LoginType
        {
            Child = 0,
            Parent = 1
        }

        /// <summary>
        /// Values run 0 to 6 from Sunday, the same numbering as System.DayOfWeek, so this order
        /// must stay as it is.
        /// </summary>
        public enum Days
        {
            Воскресенье,
            Понедельник,
            Вторник,
            Среда,
            Четверг,
            Пятница,
            Суббота
        }

        /// <summary>
        /// Same order as Days, so a value converts between the two by its number.
        /// </summary>
        public enum DaysShort
        {
            ВС,
            ПН,
            ВТ,
            СР,
            ЧТ,
            ПТ,
            СБ
        }

        [Preserve(AllMembers = true)]
        public partial class Push : APISync, IUpdateTableResponse
        {
            /// <summary>
            /// functionName is ignored and "Push" is always sent. Declared with new, this only
            /// hides the base method for calls made through a Push reference.
            /// </summary>
            internal new async Task<Infoobmen.UpdateTableResponse> PostInfo(string functionName,
                Dictionary<string, string> urlParameters, string data = null, string addUrl = null)
            {
                return await base.PostInfo("Push", urlParameters, data, addUrl);
            }
        }

#if false // another variant of the MarksComparer/NewsComparer of Entity.cs (matching on two fields); the build keeps Entity.cs's, which match on Id as its sync code says
        /// <summary>
        /// Equal when NewsId and UserId both match; the hash uses the same two fields, so it stays
        /// consistent with Equals.
        /// </summary>
        private class NewsComparer : IEqualityComparer<News>
        {
            public bool Equals(News x, News y)
            {
                //Check whether the compared objects reference the same data.
                if (ReferenceEquals(x, y))
                    return true;

                //Check whether any of the compared objects is null.
                if (x is null || y is null)
                    return false;

                return x.NewsId == y.NewsId && x.UserId == y.UserId;
            }

            public int GetHashCode(News news)
            {
                //Check whether the object is null
                if (news is null) return 0;

                int hashNewsId = news.NewsId.GetHashCode();

                int hashUserId = news.UserId.GetHashCode();

                return hashNewsId ^ hashUserId;
            }
        }

        /// <summary>
        /// Marks are equal when Id and MarkTypeValueId both match.
        /// </summary>
        private class MarksComparer : IEqualityComparer<MarkValue>
        {
            public bool Equals(MarkValue x, MarkValue y)
            {
                //Check whether the compared objects reference the same data.
                if (ReferenceEquals(x, y))
                    return true;

                //Check whether any of the compared objects is null.
                if (x is null || y is null)
                    return false;

                return x.Id == y.Id && x.MarkTypeValueId == y.MarkTypeValueId;
            }

            public int GetHashCode(MarkValue mark)
            {
                //Check whether the object is null
                if (mark is null) return 0;

                int hashMarkId = mark.Id.GetHashCode();

                int hashMarkTypeId = mark.MarkTypeValueId.GetHashCode();

                return hashMarkId ^ hashMarkTypeId;
            }
        }
#endif
    }
}
