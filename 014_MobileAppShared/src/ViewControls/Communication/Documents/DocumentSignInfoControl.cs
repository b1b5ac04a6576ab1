/*
 * Lays out one signature from its binding context: the signer in the bold font resource, and under
 * it one line joining the signing time and the channel.
 */
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace MobileApp.Shared.ViewControls.Communication.Documents;

/// <summary>
/// One signature of a document (its binding context): who signed, when, and through which channel.
/// </summary>
public class DocumentSignInfoControl : ContentView
{
    public DocumentSignInfoControl()
    {
        var user = new Label { FontSize = 16 };
        user.SetBinding(Label.TextProperty, new Binding(nameof(SignDocumentModel.User)));
        user.SetDynamicResource(Label.FontFamilyProperty, "Mulish-700");

        var details = new Label { FontSize = 14 };
        // Formats the date as day/month/year with 24-hour hours and minutes, then " - " and the
        // channel description; both bindings resolve against the signature model.
        details.SetBinding(Label.TextProperty, new MultiBinding
        {
            StringFormat = "{0:dd/MM/yyyy HH:mm} - {1}",
            Bindings = { new Binding(nameof(SignDocumentModel.Date)), new Binding(nameof(SignDocumentModel.ChannelDescription)) }
        });
        details.SetDynamicResource(Label.TextColorProperty, "Neutral-700");

        Content = new VerticalStackLayout { Padding = new Thickness(12), Spacing = 2, Children = { user, details } };
    }
}
