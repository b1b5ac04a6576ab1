namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Element subtypes shared by several element types, beyond those of ElementSubType (which ends at 8).
    /// </summary>
    public enum ElementCommonType
    {
        /// <summary>
        /// An audit element: kept out of the augmented-reality points
        /// </summary>
        CC_Audit = 9
    }
}
