/*
 * Lists the deployment environments as explicitly numbered enum values.
 */
namespace DrameLix.Session;

public enum Environment
{
    Local = 0,
    Dev1 = 1,
    Dev2 = 2,
    Stage = 3,
    Uat = 4,
    Preproductie = 5,
    Productie = 6
}
