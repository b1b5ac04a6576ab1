namespace MobileApp.Shared;

public static class ThicknessExtensions
{
    /// <summary>
    /// The thickness grown by horizontal on the left and right and by vertical on the top and bottom.
    /// </summary>
    public static Thickness Add(this Thickness thickness, double horizontal, double vertical) =>
        new(thickness.Left + horizontal, thickness.Top + vertical, thickness.Right + horizontal, thickness.Bottom + vertical);
}
