// Stands in for the Sentry.Maui package: UseSentry initialises the served Sentry SDK with the options the app sets.
// No report leaves this machine: the app's DSN is a placeholder, and only a DSN that SENTRY_DSN names is used.
using System;
using Microsoft.Maui.Hosting;
using Sentry;

namespace Sentry.Maui
{
    public class SentryMauiOptions : SentryOptions
    {
        public bool AttachScreenshot { get; set; }
    }
}

namespace Microsoft.Maui.Hosting
{
    public static class SentryMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<Sentry.Maui.SentryMauiOptions> configureOptions)
        {
            var options = new Sentry.Maui.SentryMauiOptions();
            configureOptions?.Invoke(options);
            options.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "";
            SentrySdk.Init(options);
            return builder;
        }
    }
}
