using System;
using System.Collections.Generic;

namespace MobileApp.Shared.Common.Logger
{
    /// <summary>
    /// Warn has only a two-argument form here, so callers must always supply context.
    /// </summary>
    public interface ILogger
    {
        void Error(Exception ex);
        void Error(Exception ex, string contextInfo);
        void Warn(string msg, string contextInfo);
        void Info(string msg);
        void Info(string msg, string context);
        void Info(string msg, IDictionary<string, string> properties);
        void Debug(string msg);
    }
}
