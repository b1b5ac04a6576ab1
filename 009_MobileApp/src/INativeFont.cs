/*
 * Converts a font size to native units and reports font scale and density.
 */
namespace MobileApp {
    public interface INativeFont {
        float GetNativeSize(float size);

        float GetFontScale();

        float GetDensity();
    }
}
