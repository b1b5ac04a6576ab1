/*
 * Request to update a notification installation by id, with its platform, push channel and list of
 * tags.
 */
using Application.Shared.BaseRequests;
using System.Collections.Generic;

namespace Application.Shared.NotificationRequests
{
    public class UpdateNotificationInstallationRequest : BaseByIdRequest
    {
        public string Platform { get; set; }
        public string PushChannel { get; set; }

        /// <summary>
        /// The default is a fixed-size array, so calling Add or Remove on a list that has not been
        /// replaced throws NotSupportedException.
        /// </summary>
        public IList<string> Tags { get; set; } = new string[] { };

        public UpdateNotificationInstallationRequest()
        {
        }

        public UpdateNotificationInstallationRequest(string id, string platform, string pushChannel, IList<string> tags)
        {
            Id = id;
            Platform = platform;
            PushChannel = pushChannel;
            Tags = tags;
        }
    }
}
