/*
 * Holds an assembly name and type name pair that the legacy binder uses as dictionary keys and
 * values. Two instances compare equal when both strings match, whichever constructor built them.
 */
namespace QuaroNo.Serialization.Json
{
    public class JsonBinderTypeInfo
    {
        public string AssemblyName { get; set; }
        public string TypeName { get; set; }

        /// <summary>
        /// Joins the names in type-then-assembly order, e.g. TypeName "A.B" and AssemblyName "C"
        /// give "A.B, C".
        /// </summary>
        public string FullName { get { return TypeName + ", " + AssemblyName; } }

        public JsonBinderTypeInfo()
        {
        }

        public JsonBinderTypeInfo(System.Type type)
        {
            // Only the simple assembly name is kept, without version or culture, so this matches
            // an instance built from plain names.
            AssemblyName = type.Assembly.GetName().Name;
            TypeName = type.FullName;
        }

        public JsonBinderTypeInfo(string typeName, string assemblyName)
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
        }

        public override bool Equals(object obj)
        {
            var objTypeInfo = obj as JsonBinderTypeInfo;
            if (objTypeInfo == null)
            {
                return false;
            }

            return objTypeInfo.AssemblyName == AssemblyName && objTypeInfo.TypeName == TypeName;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The result is unchecked, so overflow wraps instead of throwing. A null name
                // counts as 0, which stays consistent with Equals treating two nulls as equal.
                return ((AssemblyName != null ? AssemblyName.GetHashCode() : 0) * 397) ^ (TypeName != null ? TypeName.GetHashCode() : 0);
            }
        }
    }
}
