/*
 * Lets names written against mscorlib resolve on a runtime whose core types live in
 * System.Private.CoreLib. For names mentioning System.Collections, mscorlib references are
 * rewritten before DefaultSerializationBinder resolves them. Writing is passed straight to the
 * default binder.
 */
using System;
using Newtonsoft.Json.Serialization;

namespace QuaroNo.Serialization.Json
{
    public class MscorlibSerializationBinder : ISerializationBinder
    {
        readonly DefaultSerializationBinder _defaultSerializationBinder;
        const string CORE_LIB_ASSEMBLY = "System.Private.CoreLib";
        const string MSCORLIB_ASSEMBLY = "mscorlib";
        const string SYSTEM_COLLECTIONS = "System.Collections";

        public MscorlibSerializationBinder()
        {
            _defaultSerializationBinder = new DefaultSerializationBinder();
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.Contains(SYSTEM_COLLECTIONS))
            {
                // Rewrites argument assemblies inside generic names, e.g. "List`1[[System.Int32,
                // mscorlib]]" becomes "List`1[[System.Int32, System.Private.CoreLib]]". Names
                // outside System.Collections keep mscorlib.
                typeName = typeName.Replace(", mscorlib", ", System.Private.CoreLib");
                if (assemblyName == MSCORLIB_ASSEMBLY)
                {
                    assemblyName = CORE_LIB_ASSEMBLY;
                }
            }

            return _defaultSerializationBinder.BindToType(assemblyName, typeName);
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _defaultSerializationBinder.BindToName(serializedType, out assemblyName, out typeName);
        }
    }
}
