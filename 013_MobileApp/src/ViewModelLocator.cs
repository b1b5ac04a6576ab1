/*
 * Registers the app's view models, services and repositories in the shared SimpleIoc container and
 * points the common service locator at it. Each view model type is also added to
 * RegisteredViewModelTypes, which App.GoToLogin walks to reset created view models on logout.
 * Service and repository types are not recorded in that list, so they are not reset.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using MobileApp.Contracts.Repositories;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.ViewModels;
using MobileApp.Repositories;
using MobileApp.Services;

namespace MobileApp
{
    public static class ViewModelLocator
    {
        public static void Init(){
            // The check on IAuthenticationRepository runs the body only once. A second call finds
            // it registered and returns, so no type is registered twice and the list keeps its
            // seven entries.
            if(!SimpleIoc.Default.IsRegistered<IAuthenticationRepository>()){
                // Lets code that resolves through ServiceLocator.Current get the same
                // registrations as SimpleIoc.Default.
                ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator());
                SimpleIoc.Default.Register<LoginViewModel>();
                RegisteredViewModelTypes.Add(typeof(LoginViewModel));
                SimpleIoc.Default.Register<MenuViewModel>();
                RegisteredViewModelTypes.Add(typeof(MenuViewModel));
                SimpleIoc.Default.Register<ViewLogViewModel>();
                RegisteredViewModelTypes.Add(typeof(ViewLogViewModel));
                SimpleIoc.Default.Register<MatchReportViewModel>();
                RegisteredViewModelTypes.Add(typeof(MatchReportViewModel));
                SimpleIoc.Default.Register<MatchReportsListingViewModel>();
                RegisteredViewModelTypes.Add(typeof(MatchReportsListingViewModel));
                SimpleIoc.Default.Register<FixtureScheduleViewModel>();
                RegisteredViewModelTypes.Add(typeof(FixtureScheduleViewModel));
                SimpleIoc.Default.Register<LandingViewModel>();
                RegisteredViewModelTypes.Add(typeof(LandingViewModel));

                // Each interface is mapped to one implementation; SimpleIoc creates it on first
                // request and returns that same instance afterwards.
                SimpleIoc.Default.Register<IAuthenticationService, AuthenticationService>();
                SimpleIoc.Default.Register<IMatchReportService, MatchReportService>();
                SimpleIoc.Default.Register<IMatchReportsService, MatchReportsService>();
                SimpleIoc.Default.Register<IPitchRatingCalculatorService, PitchRatingCalculatorService>();
                SimpleIoc.Default.Register<IAuthenticationRepository, AuthenticationRepository>();
                SimpleIoc.Default.Register<IMatchReportRepository, MatchReportRepository>();
                SimpleIoc.Default.Register<ILogRepository, LogRepository>();
                SimpleIoc.Default.Register<IMatchReportsRepository, MatchReportsRepository>();
                SimpleIoc.Default.Register<IPitchRatingCalculatorRepository, PitchRatingCalculatorRepository>();
            }
        }

        /// <summary>
        /// Filled only inside Init, so it is empty until Init has run.
        /// </summary>
        public static List<Type> RegisteredViewModelTypes = new List<Type>();


    }
}
