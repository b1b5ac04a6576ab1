/*
 * A startup message with text, title, id, a StartupMessageMode and a list of platform version
 * strings that stays null until assigned.
 */
using System.Collections.Generic;
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class StartupMessage : ModelBase
    {
        public string MessageText { get; set; }
        public string MessageTitle { get; set; }
        public string MessageId { get; set; }
        public StartupMessageMode MessageMode { get; set; }
        public List<string> PlatformVersions { get; set; }
    }
}
