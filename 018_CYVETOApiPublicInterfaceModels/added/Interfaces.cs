namespace CYVETO.Api.PublicInterface.Interfaces
{
    /// <summary>
    /// Marks a request the API validates before acting on it.
    /// </summary>
    public interface IValidateRequest
    {
    }

    /// <summary>
    /// Marks one health check result listed in HealthStatusResponse.Instances.
    /// </summary>
    public interface IHealthCheck
    {
    }

    /// <summary>
    /// Marks a payment plan's details.
    /// </summary>
    public interface IPlanDetails
    {
    }

    /// <summary>
    /// Marks a help article.
    /// </summary>
    public interface IArticle
    {
    }

    /// <summary>
    /// How the API treats a validated request; Live applies it.
    /// </summary>
    public enum ValidationMode
    {
        Live
    }
}
