namespace Application.Platform.Configurations
{
    /// <summary>
    /// Base address for every endpoint class. Changing it redirects all API calls; the
    /// TASKS_API_URI environment variable overrides it.
    /// </summary>
    public static class AppConfigurations
    {
        public static string APIUri => Environment.GetEnvironmentVariable("TASKS_API_URI") ?? "https://tasks-api.example";
    }
}
