/*
 * Carries a security answer submission with user identifiers, question id, answer and optional
 * active flag and creation time; the strings here have no null guard.
 */
using System;
using System.Xml.Serialization;
namespace MobileApp.Model
{
    public class SecurityAnswerRequest
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string UserId { get; set; }
        public Nullable<int> QuestionId { get; set; }
        public string Answer { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
    }
}
