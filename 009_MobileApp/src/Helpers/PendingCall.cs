/*
 * Carries one call's identifier, kind, language and content as plain settable properties, with the
 * content kept as an untyped object.
 */
#region using directives

using MobileApp.Common.Enums;
using MobileApp.Logic.Service;

#endregion

namespace MobileApp.Helpers
{
    public class PendingCall
    {
        #region Properties

        public string Identifier { get; set; }

        public CallKind CallKind { get; set; }

        public Language Language { get; set; }

        public object CallContent { get; set; }

        #endregion
    }
}
