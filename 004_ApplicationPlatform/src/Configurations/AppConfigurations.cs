namespace Application.Platform.Configurations
{
    /// <summary>
    /// Base address for every endpoint class. Changing it redirects all API calls.
    /// </summary>
    public static class AppConfigurations
    {
        public const string APIUri = "https://tasks-api.example";
    }
}
