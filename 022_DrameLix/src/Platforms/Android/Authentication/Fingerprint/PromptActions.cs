/*
 * Adapts a C# action to an Android dialog click listener; the action runs for any button, because
 * dialog and button index are ignored.
 */
using System;
using Android.Content;
using global::Android.Runtime;

namespace DrameLix.Platforms.Android.Authentication.Fingerprint;

public class PromptActions : Java.Lang.Object, IDialogInterfaceOnClickListener
{
    private Action _onClickAction;

    public PromptActions(Action onClickAction)
    {
        _onClickAction = onClickAction;
    }

    public void OnClick(IDialogInterface dialog, int which)
    {
        _onClickAction();
    }
}
