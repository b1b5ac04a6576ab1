/*
 * Resolves JSON type names to .NET types by whitelist. It first checks KnownTypes, then scans the
 * named assembly for types implementing IRequestBase, IResponseBase or IModelBase and adds them to
 * KnownTypes. Names in mscorlib go through Type.GetType and are kept only when IsAllowedType
 * accepts them. When writing, names come from the legacy binder, with System.Private.CoreLib
 * rewritten to mscorlib so both ends agree on the core assembly name. A lock guards KnownTypes
 * across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;
using QuaroNo.Models;
using QuaroNo.Request;
using QuaroNo.Response;

namespace QuaroNo.Serialization.Json
{
    public class KnowTypesBinder : ISerializationBinder
    {
        /// <summary>
        /// Callers may seed this list. The lock covers only this class's own access, and BindToType
        /// replaces the list instance.
        /// </summary>
        public List<Type> KnownTypes { get; set; }
        private readonly LegacyModuleTypesSerializationBinder _legacyModuleTypesSerializationBinder;
        private readonly object _knownTypesLocker;

        const string CORE_LIB_ASSEMBLY = "System.Private.CoreLib";
        const string MSCORLIB_ASSEMBLY = "mscorlib";

        public KnowTypesBinder()
        {
            KnownTypes = new List<Type>();
            _legacyModuleTypesSerializationBinder = new LegacyModuleTypesSerializationBinder();
            _knownTypesLocker = new object();
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _legacyModuleTypesSerializationBinder.BindToName(serializedType, out assemblyName, out typeName);

            // Contains matches both the simple and the full display name. Generic names embed
            // their arguments' assemblies, e.g. List`1[[System.String, System.Private.CoreLib]],
            // so typeName is rewritten too.
            if (assemblyName.Contains(CORE_LIB_ASSEMBLY))
            {
                assemblyName = MSCORLIB_ASSEMBLY;
                typeName = typeName.Replace(CORE_LIB_ASSEMBLY, MSCORLIB_ASSEMBLY);
            }
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            Type type;
            lock (_knownTypesLocker)
            {
                // A name may match either FullName or the short Name, so two known types sharing a
                // short name make SingleOrDefault throw.
                type = KnownTypes.SingleOrDefault(t => t.FullName == typeName || t.Name == typeName);
            }

            if (type != null)
            {
                return type;
            }

            // Assembly.Load throws when assemblyName cannot be loaded, so an unknown assembly ends
            // the call with an exception instead of null.
            var classList = Assembly.Load(assemblyName)
                .DefinedTypes
                .Where(x => x.ImplementedInterfaces.Any(y => y == typeof(IRequestBase) || y == typeof(IResponseBase) || y == typeof(IModelBase)))
                .Select(t => t.AsType())
                .ToList();

            lock (_knownTypesLocker)
            {
                if (classList.Any())
                {
                    KnownTypes.AddRange(classList);
                    // Distinct drops repeats when the same assembly is scanned again; without it,
                    // the lookup below would throw on duplicates.
                    KnownTypes = KnownTypes.Distinct().ToList();
                }

                type = KnownTypes.SingleOrDefault(t => t.FullName == typeName || t.Name == typeName);
            }

            // For mscorlib, the known-type lookup is discarded. For example,
            // "System.Collections.Generic.List`1[[System.String, mscorlib]]" resolves through
            // Type.GetType and passes IsAllowedType, while a disallowed core type yields null.
            if (assemblyName == MSCORLIB_ASSEMBLY)
            {
                var coreType = Type.GetType(typeName + ", " + assemblyName);
                type = coreType != null && IsAllowedType(coreType) ? coreType : null;
            }

            return type;
        }

        /// <summary>
        /// Recurses through arrays and constructed generics. List&lt;int&gt;[] passes, since
        /// List&lt;&gt; is a System.Collections.Generic definition and int is a value type. Types
        /// from other assemblies must be known or implement one of the three interfaces.
        /// Core-library types otherwise pass only as value types, string or object.
        /// </summary>
        private bool IsAllowedType(Type t)
        {
            if (t.IsArray)
                return IsAllowedType(t.GetElementType());
            if (t.IsGenericType && !t.IsGenericTypeDefinition)
                return IsAllowedType(t.GetGenericTypeDefinition()) && t.GetGenericArguments().All(IsAllowedType);
            if (t.IsGenericTypeDefinition && t.Namespace == "System.Collections.Generic")
                return true;
            if (t.Assembly != typeof(object).Assembly)
            {
                lock (_knownTypesLocker)
                {
                    if (KnownTypes.Contains(t))
                        return true;
                }
                return t.GetInterfaces().Any(y => y == typeof(IRequestBase) || y == typeof(IResponseBase) || y == typeof(IModelBase));
            }
            return t.IsValueType || t == typeof(string) || t == typeof(object);
        }
    }
}
