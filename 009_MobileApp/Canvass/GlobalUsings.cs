// Names that two imported namespaces both hold, for the one the app means: CustomViews.cs imports Xamarin.Forms
// and Plugin.InputKit.Shared.Controls (Xamarin.Forms 5 has a CheckBox and a RadioButton of its own; the app's
// derive from InputKit's); vwCampaign.cs imports Xamarin.Essentials (which has a Map launcher) and
// Xamarin.Forms.GoogleMaps (the map view it shows).
global using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;
global using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;
global using Map = Xamarin.Forms.GoogleMaps.Map;
