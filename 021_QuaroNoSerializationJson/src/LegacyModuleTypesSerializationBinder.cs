/*
 * Translates between names written in JSON and local types marked with LegacyModuleTypeAttribute.
 * On construction it scans loaded assemblies whose names start with "ZalriFen" and maps each
 * attribute's stated names to the marked type's own names. BindToType follows that map from stated
 * names to local ones, including inside generic names. BindToName goes the other way and also
 * rewrites the arguments of generic collections. Anything unmapped falls through to
 * DefaultSerializationBinder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace QuaroNo.Serialization.Json
{
    public class LegacyModuleTypesSerializationBinder : ISerializationBinder
    {
        /// <summary>
        /// Keys hold the names stated in the attribute; values hold the marked type's full name and
        /// simple assembly name. Both compare by value.
        /// </summary>
        private readonly Dictionary<JsonBinderTypeInfo, JsonBinderTypeInfo> _moduleTypes;
        private readonly DefaultSerializationBinder _defaultSerializationBinder;


        public LegacyModuleTypesSerializationBinder()
        {
            _defaultSerializationBinder = new DefaultSerializationBinder();
            var types = GetLegacyModuleTypes();
            _moduleTypes = new Dictionary<JsonBinderTypeInfo, JsonBinderTypeInfo>();

            foreach (var type in types)
            {
                var attr = type.GetCustomAttribute<LegacyModuleTypeAttribute>();
                if (attr != null)
                {
                    var realTypeInfo = new JsonBinderTypeInfo(attr.TypeName, attr.AssemblyName);
                    var serializeTypeInfo = new JsonBinderTypeInfo(type);
                    // Add throws when two marked types state the same type and assembly names, so
                    // construction fails.
                    _moduleTypes.Add(realTypeInfo, serializeTypeInfo);
                }
            }
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            var typeInfo = new JsonBinderTypeInfo(typeName, assemblyName);

            // An exact match on both names redirects to the local type.
            if (_moduleTypes.ContainsKey(typeInfo))
            {
                var newTypeInfo = _moduleTypes[typeInfo];
                assemblyName = newTypeInfo.AssemblyName;
                typeName = newTypeInfo.TypeName;

                return _defaultSerializationBinder.BindToType(assemblyName, typeName);
            }

            var fullTypeName = typeName + ", " + assemblyName;
            // Generic names embed their arguments' names in brackets. Each mapped pair whose
            // stated FullName appears there is replaced with the local FullName before default
            // binding.
            if (fullTypeName.Contains("[") && fullTypeName.Contains("ZalriFen"))
            {
                foreach (var mt in _moduleTypes.Where(x => fullTypeName.Contains(x.Key.FullName)))
                {
                    typeName = typeName.Replace(mt.Key.FullName, mt.Value.FullName);
                }
            }

            return _defaultSerializationBinder.BindToType(assemblyName, typeName);
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // Collections with marked generic arguments are handled piecewise: each such argument
            // is bound recursively and its names are substituted inside the outer name.
            if (TypeContainsLegacyCollectionType(serializedType))
            {
                typeName = serializedType.FullName ?? string.Empty;
                // The outer assembly is written with its full display name here, unlike the simple
                // name used by the map.
                assemblyName = serializedType.Assembly.FullName;

                foreach (var type in serializedType.GenericTypeArguments)
                {
                    if (type == null || string.IsNullOrEmpty(type.FullName))
                    {
                        continue;
                    }

                    var newTypeName = string.Empty;
                    var newAssemblyName = string.Empty;

                    var lmAttr = type.GetCustomAttribute<LegacyModuleTypeAttribute>();

                    if (TypeContainsLegacyCollectionType(type) || lmAttr != null)
                    {
                        BindToName(type, out newAssemblyName, out newTypeName);
                    }

                    // Arguments that need no mapping leave both names empty and are skipped.
                    if (newTypeName == string.Empty || newAssemblyName == string.Empty)
                    {
                        continue;
                    }

                    typeName = typeName.Replace(type.FullName, newTypeName);
                    // Both the full and the simple assembly name of the argument are replaced,
                    // since the embedded name may appear in either form.
                    typeName = typeName.Replace(type.Assembly.FullName, newAssemblyName);
                    typeName = typeName.Replace(type.Assembly.GetName().Name, newAssemblyName);
                }

                return;
            }

            var lmTypeAttr = serializedType.GetCustomAttribute<LegacyModuleTypeAttribute>();
            if (lmTypeAttr != null)
            {
                var jsonTypeInfo = new JsonBinderTypeInfo(serializedType);
                // Only marked types registered during construction are renamed; any other marked
                // type gets the default names.
                if (_moduleTypes.ContainsValue(jsonTypeInfo))
                {
                    var item = _moduleTypes.SingleOrDefault(x => x.Value.Equals(jsonTypeInfo));
                    if (item.Key != null)
                    {
                        assemblyName = item.Key.AssemblyName;
                        typeName = item.Key.TypeName;

                        return;
                    }
                }
            }

            _defaultSerializationBinder.BindToName(serializedType, out assemblyName, out typeName);
        }


        private List<Type> GetLegacyModuleTypes()
        {
            var types = new List<Type>();

            // Only assemblies already loaded at construction time are scanned, so ones loaded
            // later are never mapped.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.StartsWith("ZalriFen")))
            {
                types.AddRange(assembly.GetTypes().Where(type => type.GetCustomAttributes(typeof(LegacyModuleTypeAttribute), true).Length > 0));
            }

            return types;
        }

        private bool TypeContainsLegacyCollectionType(Type serializedType)
        {
            // The name lookup finds the non-generic IEnumerable, which generic collections and
            // string implement; types without it return false at once.
            if (serializedType.GetInterface("IEnumerable") == null)
            {
                return false;
            }

            // Recurses into nested collections, so List<List<T>> is true when T carries the
            // attribute. Arrays have no generic arguments and return false.
            foreach (var type in serializedType.GenericTypeArguments)
            {
                if (type.GetInterface("IEnumerable") != null && TypeContainsLegacyCollectionType(type))
                {
                    return true;
                }

                if (type.GetCustomAttribute<LegacyModuleTypeAttribute>() != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
