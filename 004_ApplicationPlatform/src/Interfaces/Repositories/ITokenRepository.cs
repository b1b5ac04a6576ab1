namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.TokenRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the token.
/// </summary>
public interface ITokenRepository
{
    /// <summary>
    /// Represents the method for generating a token asynchronously.
    /// </summary>
    /// <param name="request">The request to generate a token.</param>
    /// <returns>The response of the request that pass to generate a token.</returns>
    Task<(APIResponseCodeType, object)> GenerateTokenAsync(GenerateTokenRequest request);
}
