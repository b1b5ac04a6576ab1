/*
 * Data holder pairing an identifier with an API call kind, language and untyped content.
 */
namespace MobileApp.Logic.Services
{
    public class PendingCall
    {
        public string Identifier { get; set; }
        public CallKind CallKind { get; set; }
        public MobileApp.Common.Enums.Language Language { get; set; }
        public object CallContent { get; set; }
    }
}
