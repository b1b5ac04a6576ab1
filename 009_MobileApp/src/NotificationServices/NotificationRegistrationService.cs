/*
 * Registers and deregisters this device for push notifications through the notification
 * repository, and caches the registered push channel and tags in SecureStorage.
 * RegisterDeviceAsync builds an installation from the device installation service. It stores the
 * channel and the comma-joined tags only when the repository answers Successful.
 * DeregisterDeviceAsync treats a missing cached channel as nothing to undo; otherwise it deletes
 * the installation by device ID and removes both cache entries. Both methods obtain a token
 * through GetToken, which refreshes an expired token first.
 */
using Application.MobileApp.Configurations;
using Application.MobileApp.Interfaces.Services;
using Application.Platform.Helpers;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.NotificationRequests;
using Application.Shared.TokenRequests;
using Domain.Enums;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.NotificationServices
{
    public class NotificationRegistrationService : INotificationRegistrationService 
    {
        /// <summary>
        /// Whether a value is stored under this key is what marks the device as registered.
        /// </summary>
        private const string CachedDeviceTokenKey = "cached_device_token";
        private const string CachedTagsKey = "cached_tags";

        private Application.Platform.Interfaces.Repositories.IUnitOfWork _unitOfWork;

        /// <summary>
        /// Resolved lazily from Startup.ServiceProvider; GetService returns null instead of
        /// throwing when nothing is registered.
        /// </summary>
        public IUnitOfWork UnitOfWork => _unitOfWork ?? (_unitOfWork = Startup.ServiceProvider.GetService<IUnitOfWork>());

        private IDeviceInstallationService _deviceInstallationService;

        /// <summary>
        /// Resolved from ServiceContainer on first access and cached in the field afterwards.
        /// </summary>
        public IDeviceInstallationService DeviceInstallationService =>
            _deviceInstallationService ?? (_deviceInstallationService = ServiceContainer.Resolve<IDeviceInstallationService>());

        public async Task DeregisterDeviceAsync()
        {
            // No cached channel means either never registered or already deregistered, so it
            // returns without any network call.
            if (await SecureStorage.GetAsync(CachedDeviceTokenKey).ConfigureAwait(false) == null)
                return;

            var deviceId = DeviceInstallationService?.GetDeviceId();

            // A null or blank ID throws before the repository is called, leaving both cached
            // entries in place.
            if (string.IsNullOrWhiteSpace(deviceId))
                throw new Exception("Unable to resolve an ID for the device.");

            // May be null when a refresh fails; it is passed to the repository as it is.
            var token = await GetToken().ConfigureAwait(true);

            DeleteNotificationInstallationByIdRequest deleteNotificationInstallationByIdRequest =
                new DeleteNotificationInstallationByIdRequest(deviceId);

            // The response is not inspected: the cache entries below are removed whatever the
            // repository returns, as long as the call does not throw.
            await UnitOfWork.NotificationRepository.DeleteNotificationInstallationByIdAsync
                    (deleteNotificationInstallationByIdRequest, token).ConfigureAwait(true);

            SecureStorage.Remove(CachedDeviceTokenKey);
            SecureStorage.Remove(CachedTagsKey);
        }

        public async Task RegisterDeviceAsync(params string[] tags)
        {
            // The tags given by the caller flow into the installation and are sent to the server
            // with it.
            var deviceInstallation = DeviceInstallationService?.GetDeviceInstallation(tags);        
            var token = await GetToken().ConfigureAwait(true);

            UpdateNotificationInstallationRequest updateNotificationInstallationRequest =
                new UpdateNotificationInstallationRequest
                (
                    deviceInstallation.InstallationId,
                    deviceInstallation.Platform,
                    deviceInstallation.PushChannel,
                    deviceInstallation.Tags
                );

            // Only the response code matters here; the returned object is discarded.
            var (result, _) = await UnitOfWork.NotificationRepository.UpdateNotificationInstallationAsync
                    (updateNotificationInstallationRequest, token).ConfigureAwait(true);

            // The registered push channel is what DeregisterDeviceAsync looks for.
            if (result is APIResponseCodeType.Successful)
            {
                await SecureStorage.SetAsync(CachedDeviceTokenKey, deviceInstallation.PushChannel).ConfigureAwait(true);
                // Tags are joined with commas, so tags {"news","sports"} are stored as
                // "news,sports", and an empty call stores an empty string.
                await SecureStorage.SetAsync(CachedTagsKey, string.Join(",", tags)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns the stored token unchanged while it is not expired. Otherwise it exchanges the
        /// refresh token for a new one. A failed exchange returns null and leaves the old token in
        /// UserConfigurations.
        /// </summary>
        private async Task<string> GetToken()
        {
            if (TokenHelpers.IsExpired(UserConfigurations.Token))
            {
                GenerateTokenRequest generateTokenRequest = 
                    new GenerateTokenRequest(UserConfigurations.RefreshToken);

                var (generateTokenResult, generateTokenResultObject) = 
                    await UnitOfWork.TokenRepository.GenerateTokenAsync(generateTokenRequest).ConfigureAwait(true);

                if (generateTokenResult is not APIResponseCodeType.Successful)
                    return null;

                // The new token is written back to UserConfigurations, so later calls reuse it
                // until it expires.
                UserConfigurations.Token = generateTokenResultObject.ToString();
            }

            return UserConfigurations.Token;
        }
    }
}
