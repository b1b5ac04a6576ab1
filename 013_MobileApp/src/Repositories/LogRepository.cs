/*
 * Appends log entries to a JSON-lines file and reads them back. Ids keep rising across app starts:
 * the first Log call in a process scans the file for the highest id. One lock covers that scan,
 * the appends and the reads from GetLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;
using MobileApp.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MobileApp.Repositories
{
    /// <summary>
    /// The local log: one JSON line per entry in a file in the app's data folder.
    /// </summary>
    public class LogRepository : ILogRepository
    {
        private readonly object _lock = new object();
        private readonly string _path = Path.Combine(FileSystem.AppDataDirectory, "matchreport-log.jsonl");
        /// <summary>
        /// -1 means the file has not been scanned yet; afterwards it holds the last id used. A file
        /// whose highest id is 7 makes the next entry 8, and an empty or missing file makes it 1.
        /// </summary>
        private int _lastLogId = -1;

        public void Log(string message)
        {
            lock (_lock)
            {
                if (_lastLogId < 0)
                {
                    _lastLogId = ReadAll().Select(l => l.LogId).DefaultIfEmpty(0).Max();
                }
                var entry = new Log { LogId = ++_lastLogId, Message = message, Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.AppendAllText(_path, JsonConvert.SerializeObject(entry) + Environment.NewLine);
            }
        }

        public Task<IEnumerable<ILog>> GetLog()
        {
            lock (_lock)
            {
                return Task.FromResult<IEnumerable<ILog>>(ReadAll());
            }
        }

        private List<ILog> ReadAll()
        {
            if (!File.Exists(_path))
            {
                return new List<ILog>();
            }
            return File.ReadAllLines(_path)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => (ILog)JsonConvert.DeserializeObject<Log>(line))
                .ToList();
        }
    }
}
