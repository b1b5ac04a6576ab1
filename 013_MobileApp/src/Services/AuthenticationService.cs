/*
 * Thin service over the authentication repository. Login is routed through the ServiceBase
 * RunBackground helper, while logout, the login check and the current-user lookup call the
 * repository directly. IsLoggedIn reports the repository's session state, and it also asks the
 * repository to cache user details when a session exists and the caller says the app is launching.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;
using MobileApp.Contracts.Services;
using MobileApp.Models.Internal;
using MobileApp.Services.Base;
using Newtonsoft.Json;

namespace MobileApp.Services
{
    public class AuthenticationService : ServiceBase, IAuthenticationService
    {
        private readonly IAuthenticationRepository _authenticationRepository;

        public AuthenticationService(IAuthenticationRepository authenticationRepository)
        {
            _authenticationRepository = authenticationRepository;
        }

        public async Task<bool> LoginUser(string username, string password)
        {
            return await RunBackground(async () =>
            {
                return await _authenticationRepository.LoginUser(username, password);
            });
        }

        public void LogoutUser()
        {
            _authenticationRepository.LogoutUser();
        }

        public async Task<bool> IsLoggedIn(bool appLaunching = false)
        {
            var loggedIn = await _authenticationRepository.IsLoggedIn();
            // Ordinary checks, with appLaunching false, skip the CacheUserDetails call and only
            // report whether a session exists.
            if (loggedIn && appLaunching)
            {
                await _authenticationRepository.CacheUserDetails();
            }
            return loggedIn;
        }

        public async Task<IUser> Me()
        {
            return await _authenticationRepository.Me();
        }
    }
}
