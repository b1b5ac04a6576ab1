/*
 * Writes a log message synchronously and reads stored entries back as a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;

namespace MobileApp.Contracts.Repositories
{
    public interface ILogRepository
    {
        void Log(string message);

        Task<IEnumerable<ILog>> GetLog();
    }
}
