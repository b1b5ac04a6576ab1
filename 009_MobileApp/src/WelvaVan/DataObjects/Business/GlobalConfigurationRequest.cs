/*
 * Declares no members of its own; anything it sends comes from RequestBase.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class GlobalConfigurationRequest : RequestBase
    {
    }
}
