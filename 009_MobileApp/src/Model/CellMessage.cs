/*
 * Carries a target Type together with an argument array as one message.
 */
using System;

namespace MobileApp.Model
{
    public class CellMessage
    {
        public Type TargetType { get; set; }
        public object[] Args { get; set; }
    }
}
