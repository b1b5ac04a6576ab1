namespace MobileApp.Model
{
    using System;

    /// <summary>
    /// None of ID, CreateDate and ExpiryDate is nullable, so when unset ID reads Guid.Empty and
    /// both dates read DateTime.MinValue. Userid and SubUserid are nullable, so null tells an
    /// absent id apart from 0. Strings start null.
    /// </summary>
    public class ForgetOrResetPasswordRequest
    {
        /// <summary>
        /// Gets or sets UserName
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets ID
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets Userid
        /// </summary>
        public int? Userid { get; set; }

        /// <summary>
        /// Gets or sets IsSubUser
        /// </summary>
        public bool IsSubUser { get; set; }

        /// <summary>
        /// Gets or sets OldPassword
        /// </summary>
        public string OldPassword { get; set; }

        /// <summary>
        /// Gets or sets RequestType
        /// </summary>
        public string RequestType { get; set; }

        /// <summary>
        /// Gets or sets Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets SubUserid
        /// </summary>
        public int? SubUserid { get; set; }

        /// <summary>
        /// Gets or sets CreateDate
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets ExpiryDate
        /// </summary>
        public DateTime ExpiryDate { get; set; }
    }
}
