namespace MobileApp.Specific.Resources {
    /// <summary>
    ///   Strongly-typed access to the resources of the Obdavio variant
    ///   (manifest MobileApp.Specific.Resources.SpecificResourcesObdavio), like the other SpecificResources* designers.
    /// </summary>
    internal class SpecificResourcesObdavio {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MobileApp.Specific.Resources.SpecificResourcesObdavio", typeof(SpecificResourcesObdavio).Assembly);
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

        internal static string AccidentLocation => ResourceManager.GetString("AccidentLocation", resourceCulture);

        internal static string AccidentYourVehicle => ResourceManager.GetString("AccidentYourVehicle", resourceCulture);

        internal static string AccidentOtherVehicle => ResourceManager.GetString("AccidentOtherVehicle", resourceCulture);

        internal static string AccidentPlate => ResourceManager.GetString("AccidentPlate", resourceCulture);
    }
}
