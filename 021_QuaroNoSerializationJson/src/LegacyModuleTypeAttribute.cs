/*
 * Marks a type with the type and assembly names it stands for in JSON, plus two version strings.
 */
using System;

namespace QuaroNo.Serialization.Json
{
    public class LegacyModuleTypeAttribute : Attribute
    {
        public string AssemblyName { get; set; }
        public string TypeName { get; set; }
        public string VersionIos { get; set; }
        public string VersionAndroid { get; set; }

        public LegacyModuleTypeAttribute()
        {
        }

        /// <summary>
        /// Parameter order is typeName then assemblyName; both versions default to empty strings.
        /// </summary>
        public LegacyModuleTypeAttribute(string typeName, string assemblyName, string versionAndroid = "", string versionIos = "")
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
            VersionAndroid = versionAndroid;
            VersionIos = versionIos;
        }
    }
}
