using System;
using QuaroNo.Response;

namespace MobileApp.Shared.Models.Common
{
    /// <summary>
    /// Gets or sets information about the kind of message that was returned by the server after an API call.
    /// </summary>
    public interface IControllerResult
    {
        /// <summary>
        /// Gets or sets the type of messaging widget that should be displayed in response to the message.
        /// </summary>
        public MessageWidgetType WidgetType { get; set; }

        /// <summary>
        /// Gets or sets how the message should be displayed;
        /// </summary>
        public MessageDisplayType DisplayType { get; set; }

        /// <summary>
        /// Gets or sets the title of the message.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the actual message of the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets whether the message is an error message.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets the action that should be performed after completion of handling the message.
        /// </summary>
        public Action ReturnAction { get; set; }

        /// <summary>
        /// Gets or sets the action that should be performed for retrying the process.
        /// </summary>
        public Action RetryAction { get; set; }

        /// <summary>
        /// Gets or sets the action that should be performed for cancelling the process.
        /// </summary>
        public Action CancelAction { get; set; }
    }
}
