/*
 * Keeps log requests in a JSON file in the app's personal folder and replays them later.
 * SaveLogEntry adds to the file, and CheckPendingLogs reads it, deletes it and re-sends every
 * entry through Log.Error. Both take the same lock, so a save and a replay never interleave on the
 * file. ReadLogEntries treats a missing or unreadable file as an empty list.
 */
using MobileApps.Common;
using MobileApps.Common.Models.Request;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace MobileApp.Android.Helpers
{
    public static class OfflineLogger
    {
        static readonly string OfflineLogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "logreport.json");

        /// <summary>
        /// Safe to apply more than once: null or empty input comes back unchanged, and text already
        /// holding the marker is not prefixed again. For example, "Timeout" becomes "[OFFLINE]
        /// Timeout", and that result stays as it is.
        /// </summary>
        public static string PrefixOffline(this string s)
        {
            if (String.IsNullOrEmpty(s))
                return s;

            if (s.Contains("[OFFLINE]"))
                return s;

            return "[OFFLINE] " + s;
        }

        /// <summary>
        /// Shared by CheckPendingLogs and SaveLogEntry so that each read-modify-write of the log
        /// file runs alone.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Nothing here is awaited, so the body runs synchronously. Any exception is written to the
        /// console and not rethrown.
        /// </summary>
        public static async void CheckPendingLogs()
        {
            try
            {
                lock (locker)
                {
                    var logRequestList = ReadLogEntries();
                    if (logRequestList.Count > 0)
                    {
                        MobileAppHelper.LogConsole($"[CheckPendingLogs] Re-sending {logRequestList.Count} offline log entries");
                        // The file is removed before the entries are re-sent, so anything saved
                        // again during this loop starts a fresh file instead of joining the
                        // entries being replayed.
                        File.Delete(OfflineLogFile);

                        foreach (var logEntry in logRequestList)
                            Log.Error(logEntry.Message.PrefixOffline(), logEntry.Details);
                    }
                    else
                    {
                        MobileAppHelper.LogConsole("[CheckPendingLogs] No pending offline logs");
                    }
                }
            }
            catch (Exception exp)
            {
                MobileAppHelper.LogConsole(exp.Message);
            }
        }

        public static void SaveLogEntry(LogRequest logRequest, Exception exceptionError)
        {
            if (logRequest == null)
                return;

            try
            {
                lock (locker)
                {
                    MobileAppHelper.LogConsole($"[OfflineLogger.SaveLogEntry,{logRequest.RetryCount}] {logRequest.Message}");
                    var logEntries = ReadLogEntries();

                    // Past 50 entries the whole backlog is dropped, not trimmed. Reading 51 leaves
                    // only the new entry, while reading 50 leaves 51, so the file never holds more
                    // than 51.
                    if (logEntries.Count > 50)
                        logEntries.Clear();

                    // An Exception text already set is kept; the passed exception's message only
                    // fills an empty field.
                    if (exceptionError != null && String.IsNullOrEmpty(logRequest.Exception))
                        logRequest.Exception = exceptionError.Message;

                    // Counts how many times this request has been saved here; the count is stored
                    // with the entry in the file.
                    logRequest.RetryCount++;
                    logEntries.Add(logRequest);
                    File.WriteAllText(OfflineLogFile, JsonConvert.SerializeObject(logEntries));
                }
            }
            catch (Exception exp)
            {
                MobileAppHelper.LogConsole($"[OfflineLogger.SaveLogEntry, FATAL] {exp.Message}");
            }
        }

        static List<LogRequest> ReadLogEntries()
        {
            try
            {
                // Returns the stored list when the file exists and parses. A missing file, or a
                // read or parse error, falls through to an empty list.
                if (File.Exists(OfflineLogFile))
                    return JsonConvert.DeserializeObject<List<LogRequest>>(File.ReadAllText(OfflineLogFile));
            }
            catch (Exception exp)
            {
                MobileAppHelper.LogConsole(exp.Message);
            }

            return new List<LogRequest>();
        }
    }
}
