/*
 * Static logging facade that forwards messages, exception text and log reads to an ILogRepository
 * resolved from the MvvmLight SimpleIoc default container.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;

namespace MobileApp.Services
{
    public static class Logger
    {
        private static ILogRepository _LogRepository;
        private static ILogRepository LogRepository
        {
            get
            {
                // The repository is resolved lazily on first use, so it must be registered before
                // any Log or GetLog call, and no lock guards the first resolution.
                if (_LogRepository == null)
                {
                    _LogRepository = SimpleIoc.Default.GetInstance<ILogRepository>();
                }
                return _LogRepository;
            }
        }

        public static void Log(string message)
        {
            LogRepository.Log(message);
        }

        public static void Log(Exception ex)
        {
            // ToString is used so the exception type, message and stack trace are all logged.
            LogRepository.Log(ex.ToString());
        }

        public static void Log(string message, Exception ex)
        {
            LogRepository.Log(message + ": " + ex.ToString());
        }

        public static async Task<IEnumerable<ILog>> GetLog()
        {
            return await LogRepository.GetLog();
        }
    }
}
