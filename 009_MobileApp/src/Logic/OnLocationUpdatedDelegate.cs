/*
 * Handler signature for events that carry LocationChangedArgs.
 */
namespace MobileApp.Logic
{
    public delegate void OnLocationUpdatedDelegate(object sender, LocationChangedArgs e);
}
