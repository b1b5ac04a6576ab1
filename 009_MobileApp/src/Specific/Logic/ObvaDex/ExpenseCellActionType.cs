/*
 * Enumerates six expense cell action kinds, numbered zero to five in declaration order.
 */
namespace MobileApp.Specific.Logic.ObvaDex
{
public enum ExpenseCellActionType
{
Photo,
Commentary,
Entry,
Switch,
UploadDone,
Refresh,
}
}
