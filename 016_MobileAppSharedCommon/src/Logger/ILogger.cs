/*
 * Defines the logging calls that shared code makes; overloads add a context string or a property
 * dictionary alongside the message or exception.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Shared.Common.Logger
{
    public interface ILogger
    {
        void Error(Exception ex);
        void Error(Exception ex, string contextInfo);
        void Warn(string msg);
        void Warn(string msg, string contextInfo);
        void Info(string msg);
        void Info(string msg, string context);
        void Info(string msg, IDictionary<string, string> properties);
        void Debug(string msg);
    }
}
