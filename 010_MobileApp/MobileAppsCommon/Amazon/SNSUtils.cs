/*
 * Registers a device's push token with Amazon SNS. RegisterDevice builds a client through
 * CreateClient, creates a platform endpoint for the token under the application ARN, and records
 * the endpoint ARN in SharedMobileHelper. It then subscribes that endpoint to the caller's topic,
 * reporting each stage through the optional callbacks.
 */
using System;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;

namespace MobileApps.Common.Amazon
{
    /// <summary>Registers the device's push token with Amazon SNS: a platform endpoint for the token under the
    /// platform application, subscribed to the topic. AMAZON_SNS_URL points the client at another service.</summary>
    public static class SNSUtils
    {
        public enum Platform { GCM, APNS }

        /// <summary>
        /// Read once when the class is first used, and the environment variable overrides the
        /// built-in value. RegisterDevice always registers under this ARN.
        /// </summary>
        public static string PlatformApplicationArnGcm = Environment.GetEnvironmentVariable("AMAZON_SNS_PLATFORM_APPLICATION_ARN") ?? "arn:aws:sns:eu-west-1:000000000000:app/GCM/norvinor";

        static IAmazonSimpleNotificationService CreateClient()
        {
            var url = Environment.GetEnvironmentVariable("AMAZON_SNS_URL");
            // With a custom URL, requests are still signed for eu-west-1; without one, the SDK's
            // EU West 1 endpoint is used.
            var config = url != null ? new AmazonSimpleNotificationServiceConfig { ServiceURL = url, AuthenticationRegion = "eu-west-1" }
                                     : new AmazonSimpleNotificationServiceConfig { RegionEndpoint = global::Amazon.RegionEndpoint.EUWest1 };
            return new AmazonSimpleNotificationServiceClient(new AnonymousAWSCredentials(), config);
        }

        /// <summary>The endpoint's ARN (kept in AMAZON_SNS_ENDPOINT_ARN), or null where SNS could not be reached.</summary>
        public static async Task<string> RegisterDevice(Platform platform, string token, string topicArn, Action onTopicFound, Action<string> onSubscribed, Action<string, Exception> onError)
        {
            var applicationArn = PlatformApplicationArnGcm;
            try
            {
                using (var client = CreateClient())
                {
                    // Called before any network request, so it fires even when creating the
                    // endpoint then fails.
                    onTopicFound?.Invoke();
                    var endpoint = await client.CreatePlatformEndpointAsync(new CreatePlatformEndpointRequest { PlatformApplicationArn = applicationArn, Token = token });
                    // Saved before subscribing, so it stays set even if SubscribeAsync throws and
                    // the method returns null.
                    SharedMobileHelper.AMAZON_SNS_ENDPOINT_ARN = endpoint.EndpointArn;
                    var subscription = await client.SubscribeAsync(new SubscribeRequest { TopicArn = topicArn, Protocol = "application", Endpoint = endpoint.EndpointArn });
                    onSubscribed?.Invoke(subscription.SubscriptionArn);
                    return endpoint.EndpointArn;
                }
            }
            catch (Exception ex)
            {
                // Failures from the client, the endpoint call and the subscription all end here,
                // and onError gets the application ARN with the exception.
                onError?.Invoke(applicationArn, ex);
                return null;
            }
        }
    }
}
