using System;

namespace ZalriFen.Frontend.Shared
{
    public class ExcludeTrimming
    {
        /// <summary>
        /// Touching the Tuple constructors keeps the linker from removing them, since
        /// InstallationFileInfo is Tuple&lt;string, byte[]&gt; and is only built by
        /// deserialization.
        /// </summary>
        public ExcludeTrimming()
        {
            // Make sure the Tuple constructors don't get linked out.
            typeof(Tuple<string, byte[]>).GetConstructors();
        }
    }
}
