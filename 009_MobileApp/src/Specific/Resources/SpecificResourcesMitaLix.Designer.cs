namespace MobileApp.Specific.Resources {
    /// <summary>
    ///   Strongly-typed access to the resources of the MitaLix variant
    ///   (manifest MobileApp.Specific.Resources.SpecificResourcesMitaLix), like the other SpecificResources* designers.
    /// </summary>
    internal class SpecificResourcesMitaLix {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MobileApp.Specific.Resources.SpecificResourcesMitaLix", typeof(SpecificResourcesMitaLix).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
