namespace MobileApp.Specific.Resources
{
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SpecificResourcesMilaTix
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SpecificResourcesMilaTix()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.Equals(null, resourceMan))
                {
                    resourceMan = new global::System.Resources.ResourceManager("MobileApp.Specific.Resources.SpecificResourcesMilaTix", typeof(SpecificResourcesMilaTix).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string workers => ResourceManager.GetString("workers", resourceCulture);

        internal static string acceptOrDeclineAsk => ResourceManager.GetString("acceptOrDeclineAsk", resourceCulture);

        internal static string substitute => ResourceManager.GetString("substitute", resourceCulture);

        internal static string offUntil => ResourceManager.GetString("offUntil", resourceCulture);

        internal static string send => ResourceManager.GetString("send", resourceCulture);

        internal static string requestNumberIn => ResourceManager.GetString("requestNumberIn", resourceCulture);

        internal static string nd => ResourceManager.GetString("nd", resourceCulture);

        internal static string st => ResourceManager.GetString("st", resourceCulture);

        internal static string from => ResourceManager.GetString("from", resourceCulture);

        internal static string workplace => ResourceManager.GetString("workplace", resourceCulture);

        internal static string owner => ResourceManager.GetString("owner", resourceCulture);

        internal static string architect => ResourceManager.GetString("architect", resourceCulture);

        internal static string activity => ResourceManager.GetString("activity", resourceCulture);

        internal static string currentSituation => ResourceManager.GetString("currentSituation", resourceCulture);

        internal static string worker => ResourceManager.GetString("worker", resourceCulture);

        internal static string attachment => ResourceManager.GetString("attachment", resourceCulture);

        internal static string remark => ResourceManager.GetString("remark", resourceCulture);

        internal static string inProgress => ResourceManager.GetString("inProgress", resourceCulture);

        internal static string granted => ResourceManager.GetString("granted", resourceCulture);

        internal static string refused => ResourceManager.GetString("refused", resourceCulture);

        internal static string remarkNeeded => ResourceManager.GetString("remarkNeeded", resourceCulture);

        internal static string myDecision => ResourceManager.GetString("myDecision", resourceCulture);

        internal static string myCommentary => ResourceManager.GetString("myCommentary", resourceCulture);
    }
}
