// Stand-in for Mono.Android's Android.Content.PM and Android.Content.Res namespaces: the package manager
// of an idle device (this app installed, no features), resources and configuration.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5,
        SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10,
        Locked = 14,
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ForegroundService { TypeNone = 0, TypeDataSync = 1, TypeLocation = 8 }

    [Flags]
    public enum PackageInfoFlags { MetaData = 128, Activities = 1, MatchDefaultOnly = 65536 }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string Name { get; set; }
        public Android.OS.Bundle MetaData { get; set; }
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public Java.Lang.ICharSequence NonLocalizedLabel { get; set; }
        public string DataDir { get; set; }
        public string LoadLabel(PackageManager pm) => NonLocalizedLabel?.ToString() ?? PackageName;
        public int Uid { get; set; } = 10000;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraFront = "android.hardware.camera.front";
        public const string FeatureCameraFlash = "android.hardware.camera.flash";
        public const string FeatureCameraAny = "android.hardware.camera.any";

        /// <summary>
        /// Always false in this stub, so no feature, camera included, is ever reported, unlike
        /// Android, which answers from the device's declared hardware features.
        /// </summary>
        public virtual bool HasSystemFeature(string name) => false;

        /// <summary>The activity of the app that the intent names, else another app of the device that takes it.</summary>
        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
            => intent.ComponentType != null || Android.App.ActivityStack.OtherAppTakes(intent) ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Any package but this app throws NameNotFoundException here, while Android returns
            // the info of every installed package; for this app the version name and code are
            // fixed at "1.0" and 1 rather than taken from the manifest.
            if (packageName != Android.App.Application.Context.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            var version = typeof(PackageManager).Assembly.GetName().Version;
            return new PackageInfo { PackageName = packageName, VersionName = "1.0", VersionCode = 1, LongVersionCode = 1 };
        }

        public virtual PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        /// <summary>
        /// The package name and flags are ignored: this app's info comes back for any name, where
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public virtual ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => Android.App.Application.Context.ApplicationInfo;

        public virtual Intent GetLaunchIntentForPackage(string packageName)
            => packageName == Android.App.Application.Context.PackageName ? new Intent(Intent.ActionMain).SetPackage(packageName) : null;

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    [Flags]
    public enum UiMode { NightMask = 48, NightNo = 16, NightYes = 32, NightUndefined = 0 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration other)
        {
            Orientation = other.Orientation;
            FontScale = other.FontScale;
            Locale = other.Locale;
            UiMode = other.UiMode;
            DensityDpi = other.DensityDpi;
        }
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
        public Java.Util.Locale Locale { get; set; }
        public UiMode UiMode { get; set; } = UiMode.NightNo;
        public int DensityDpi { get; set; } = 160;
        public int ScreenWidthDp { get; set; } = 360;
        public int ScreenHeightDp { get; set; } = 640;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public Android.Views.LayoutDirection LayoutDirection { get; private set; }
        /// <summary>Right to left for the languages written so (Arabic, Hebrew, Persian, Urdu).</summary>
        public void SetLayoutDirection(Java.Util.Locale locale)
            => LayoutDirection = locale != null && Array.IndexOf(new[] { "ar", "he", "iw", "fa", "ur" }, locale.Language) >= 0 ? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;
    }

    /// <summary>The app's resources: the values a head's designer numbers, as the stand-in device holds them.</summary>
    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public static Resources System { get; } = new Resources();

        public virtual string GetString(int id) => PackagedResources.GetString(id) ?? "@string/" + id;
        /// <summary>
        /// Every id gives opaque black, where Android returns the resource's color or throws
        /// NotFoundException.
        /// </summary>
        public virtual int GetColor(int id) => unchecked((int)0xFF000000);
        public virtual int GetIdentifier(string name, string defType, string defPackage) => 0;
        public virtual int GetDimensionPixelSize(int id) => 0;
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        /// <summary>
        /// Empty in this stub: the configuration and metrics are not applied, unlike Android, which
        /// updates the resources with them.
        /// </summary>
        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) { }

        public class Theme : Java.Lang.Object
        {
            /// <summary>The theme's values of the given attributes: the device theme's action bar is 56 dp high.</summary>
            public TypedArray ObtainStyledAttributes(int[] attrs)
            {
                var density = System.DisplayMetrics.Density;
                return new TypedArray(Array.ConvertAll(attrs, a => a == Android.Resource.Attribute.ActionBarSize ? 56f * density : (float?)null));
            }
        }

        public virtual float GetDimension(int id) => GetDimensionPixelSize(id);

        /// <summary>Thrown when a resource id or name is not found (android.content.res.Resources.NotFoundException).</summary>
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
        public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }
}

namespace Android.Content.Res
{
    /// <summary>Attribute values a theme answered, by index.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly float?[] dimensions;
        public TypedArray(float?[] dimensions) { this.dimensions = dimensions; }
        public int Length => dimensions.Length;
        public float GetDimension(int index, float defValue) => index < dimensions.Length && dimensions[index].HasValue ? dimensions[index].Value : defValue;
        public void Recycle() { }
    }
}
