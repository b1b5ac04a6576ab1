/*
 * Declares a delegate for event handlers that take no arguments and return nothing.
 */
namespace MobileApp.Shared.Events;

public delegate void CreditCardRealtimeInfoFetchedEventHandler();
