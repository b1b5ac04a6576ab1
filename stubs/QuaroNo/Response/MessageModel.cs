// Stands in for the missing QuaroNo core library: a message the server sends for the user.
using QuaroNo.Models;

namespace QuaroNo.Response
{
    public enum MessageWidgetType
    {
        INFO,
        WARNING,
        ERROR
    }

    public enum MessageDisplayType
    {
        INLINE_TEXT,
        POPUP
    }

    public class MessageModel : ModelBase
    {
        public MessageWidgetType Type { get; set; }
        public MessageDisplayType DisplayType { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
