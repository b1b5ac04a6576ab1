// Stands in for the missing QuaroNo core library: the name a controller is addressed by on the wire.
using System;

namespace QuaroNo.Helpers
{
    public static class ControllerHelper
    {
        private const string CONTROLLER_SUFFIX = "Controller";

        /// <summary>
        /// Client and server use the same name: the interface name without its leading "I" and
        /// trailing "Controller" (ISessionController and SessionController both give "Session").
        /// </summary>
        public static string GetControllerName(Type controllerType)
        {
            var name = controllerType.Name;

            if (controllerType.IsInterface && name.Length > 1 && name[0] == 'I' && char.IsUpper(name[1]))
            {
                name = name.Substring(1);
            }

            if (name.EndsWith(CONTROLLER_SUFFIX, StringComparison.Ordinal) && name.Length > CONTROLLER_SUFFIX.Length)
            {
                name = name.Substring(0, name.Length - CONTROLLER_SUFFIX.Length);
            }

            return name;
        }
    }
}
