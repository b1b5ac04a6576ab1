namespace MobileApp.Translations
{
    /// <summary>
    /// The engine's texts as this generation names them (MobileApp.Translations.GlobalResources): those of
    /// Resources/GlobalResources.Designer.cs, one resource set for both generations.
    /// </summary>
    public class GlobalResources : MobileApp.Resources.GlobalResources
    {
    }
}
