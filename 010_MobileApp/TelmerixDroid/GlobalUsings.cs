// Names the head's files use without importing them, for the class each means:
// ImageGalleryRenderer.cs names the gallery control of MobileApp.Ui.Controls; MainActivity.cs,
// AndroidHelper.cs, ImageGalleryRenderer.cs and CameraPreviewRenderer.cs create the engine's file-system
// and image hooks, which work the same on Android (the device host's, hosts/Telmerix/Hooks).
global using ImageGallery = MobileApp.Ui.Controls.ImageGallery;
global using FileSystemHook = Telmerix.Hooks.FileSystemHook;
global using ImageHook = Telmerix.Hooks.ImageHook;
