/*
 * Declares no members of its own; anything it returns comes from ResponseBase.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class GlobalConfigurationResponse : ResponseBase
    {
    }
}
