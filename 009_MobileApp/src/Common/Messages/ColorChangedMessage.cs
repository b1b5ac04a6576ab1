/*
 * Empty type with no members, so an instance carries no data beyond its type.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;


namespace MobileApp.Common.Messages;

public class ColorChangedMessage 
{
}
