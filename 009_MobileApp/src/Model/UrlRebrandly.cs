/*
 * Mirrors a short-link record as nested objects: the link with its counts and flags, its domain
 * with sharing protocol settings, and who created it.
 */
using MobileApp.Repository.MobileApp;
using System;
using System.Collections.Generic;
using WCFParadigm.Utility.Util;

namespace MobileApp.Model
{
    public class UrlRebrandly
    {
        /// <summary>
        /// The lower-case property names are kept as they stand, so any code that maps them by name
        /// depends on this exact spelling.
        /// </summary>
        public string id { get; set; }
        public string title { get; set; }
        public string slashtag { get; set; }
        public string destination { get; set; }
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
        /// <summary>
        /// expiredAt is typed object, so it holds whatever value arrives, including null, and needs
        /// a type check before use.
        /// </summary>
        public object expiredAt { get; set; }
        public string status { get; set; }
        /// <summary>
        /// tags is a list of object, so its elements are untyped.
        /// </summary>
        public List<object> tags { get; set; }
        public int clicks { get; set; }
        public bool isPublic { get; set; }
        public string shortUrl { get; set; }
        public string domainId { get; set; }
        public string domainName { get; set; }
        /// <summary>
        /// domain and creator are nested objects with no initializer, so they are null until
        /// assigned.
        /// </summary>
        public Domain domain { get; set; }
        public bool https { get; set; }
        public bool favourite { get; set; }
        public Creator creator { get; set; }
        public bool integrated { get; set; }
    }

    public class Protocol
    {
        public List<string> allowed { get; set; }
        /// <summary>
        /// The @ prefix lets default and ref, which are C# keywords, be used as property names; the
        /// names themselves are default and ref.
        /// </summary>
        public string @default { get; set; }
    }

    public class Sharing
    {
        public Protocol protocol { get; set; }
    }

    public class Domain
    {
        public string id { get; set; }
        public string @ref { get; set; }
        public string fullName { get; set; }
        public Sharing sharing { get; set; }
        public bool active { get; set; }
    }

    public class Creator
    {
        public string id { get; set; }
        public string fullName { get; set; }
        public string avatarUrl { get; set; }
    }


}
