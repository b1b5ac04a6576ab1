/*
 * Builds a comment editor with a clear button and a speech-to-text button, and writes recognized
 * speech into that editor. The constructor only stores settings, and BuildView creates every view,
 * so the other members that touch the editor need BuildView to have run first. Tapping the speech
 * button checks permissions and gets a platform ISpeechTextHook from DependencyService. It then
 * subscribes to that hook and starts recognition. Incoming events rebuild the editor text as the
 * pre-speech text plus the recognized text, or show interim results as a placeholder. Recognition
 * ends on a terminated event or a second tap, which unsubscribes and drops the hook. CleanUp
 * detaches every handler.
 */
using CommunityToolkit.Maui.Views;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Styling;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using SkiaSharp;
using Syncfusion.Maui.Buttons;
using System.Diagnostics.CodeAnalysis;

namespace MobileApp.Ui.Controls
{
    public class CommentWithSpeechControl
    {
        Grid mainGrid;

        Image speechToTextButton;
        Image clearTextButton;
        Editor commentaryEditor;
        ScrollView commentaryEditorLayout;

        TapGestureRecognizer clearTextTapGestureRecognizer;
        TapGestureRecognizer speechToTextTapGestureRecognizer;

        ISpeechTextHook speechTextHook;
        /// <summary>
        /// True from InitSpeechRecognition until StopSpeechRecognition, so it decides whether a tap
        /// on the speech button starts or stops recognition.
        /// </summary>
        bool speechActive;

        /// <summary>
        /// Fixed height of the scroll view, used as the viewport height when computing how far to
        /// scroll to reach the end of the editor.
        /// </summary>
        int commentaryEditorHeight;

        DesignStylePage designStyle;

        bool isReadOnly;

        INavigation navigationLocal;

        ImageSource speechActiveImageSource;
        ImageSource speechInactiveImageSource;

        private string initalComment;

        /// <summary>
        /// Editor text captured when recognition starts, with a space appended if needed; it
        /// prefixes every received result and is restored when recognition ends without a result.
        /// </summary>
        private string textBeforeSpeech = string.Empty;

        /// <summary>
        /// Stores the values and loads both speech icons; no views exist until BuildView is called.
        /// </summary>
        public CommentWithSpeechControl(INavigation navigation, DesignStylePage designStyle, int commentaryEditorHeight, string currentComment, bool isReadOnly)
        {
            this.designStyle = designStyle;
            this.commentaryEditorHeight = commentaryEditorHeight;
            this.initalComment = currentComment;
            this.isReadOnly = isReadOnly;
            this.navigationLocal = navigation;

            this.speechActiveImageSource = ImageSource.FromFile("speechtotextactive_black");
            this.speechInactiveImageSource = ImageSource.FromFile("speechtotextinactive_black");

        }

        /// <summary>
        /// Needs BuildView to have run, because the editor is used without a null check; the
        /// buttons are checked for null.
        /// </summary>
        public void ChangeReadOnly(bool readOnly)
        {
            this.isReadOnly = readOnly;
            this.commentaryEditor.IsEnabled = !this.isReadOnly;
            if (this.clearTextButton != null)
                this.clearTextButton.IsVisible = !this.isReadOnly;
            if (this.speechToTextButton != null)
                this.speechToTextButton.IsVisible = !this.isReadOnly;

        }

        /// <summary>
        /// Reads and writes the editor directly, so it also needs BuildView to have run first.
        /// </summary>
        public string CurrentComment
        {
            get
            {
                return this.commentaryEditor.Text;
            }

            set
            {
                this.commentaryEditor.Text = value;
            }

        }

        /// <summary>
        /// Each detach is guarded, so this works before BuildView and after StopSpeechRecognition
        /// has already cleared the hook; it does not stop a running recognition.
        /// </summary>
        public void CleanUp()
        {
            if (this.commentaryEditor != null)
            {
                this.commentaryEditor.Focused -= this.CommentaryEditor_Focused;
                this.commentaryEditor.TextChanged -= this.CommentaryEditor_TextChanged;
            }

            if (this.clearTextTapGestureRecognizer != null)
            {
                this.clearTextTapGestureRecognizer.Tapped -= this.ClearTextTapGestureRecognizer_Tapped;
            }
            if (this.speechToTextTapGestureRecognizer != null)
            {
                this.speechToTextTapGestureRecognizer.Tapped -= this.SpeechToTextTapGestureRecognizer_Tapped;
            }
            if (speechTextHook != null)
            {
                speechTextHook.SpeechTextReceived -= this.SpeechTextReceived;
            }
        }

        /// <summary>
        /// The grid has a star column for the editor and an auto column for the buttons; three
        /// rows, where the outer star rows center the auto middle row that holds all content.
        /// </summary>
        public View BuildView()
        {
            this.mainGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Colors.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } },
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }
            };


            // The scroll view has a fixed height while the editor inside grows with its text, so
            // long comments scroll instead of enlarging the control.
            this.commentaryEditorLayout = new ScrollView()
            {
                HeightRequest = commentaryEditorHeight,
                Padding = 1,
            };

            this.commentaryEditor = new Editor()
            {
                VerticalOptions = LayoutOptions.Fill,
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                TextColor = DesignStyleHelper.ConvertFromHex(this.designStyle.List.ItemTitleTextColor),
                BackgroundColor = Color.FromRgba(0.5, 0.5, 0.5, 0.2),
                AutoSize = EditorAutoSizeOption.TextChanges,
                Text = this.initalComment,
                IsEnabled = !this.isReadOnly
            };

            this.commentaryEditor.Focused += this.CommentaryEditor_Focused;
            this.commentaryEditor.TextChanged += this.CommentaryEditor_TextChanged;
            this.commentaryEditorLayout.Content = this.commentaryEditor;


            this.clearTextButton = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 20, 0, 0),
                Source = new FontImageSource
                {
                    FontFamily = "FA-Solid",
                    Glyph = "×",
                    Size = 15,
                    Color = Colors.Black,
                }
            };
            clearTextTapGestureRecognizer = new TapGestureRecognizer();
            clearTextButton.GestureRecognizers.Add(clearTextTapGestureRecognizer);


            // Both buttons share cell (1,1); the clear button sits at the top with a 20 margin and
            // the speech button is aligned to the bottom.
            this.mainGrid.Add(this.clearTextButton, 1, 1);
            this.clearTextTapGestureRecognizer.Tapped += this.ClearTextTapGestureRecognizer_Tapped;

            this.speechToTextButton = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = this.speechInactiveImageSource,
            };
            speechToTextTapGestureRecognizer = new TapGestureRecognizer();
            speechToTextButton.GestureRecognizers.Add(speechToTextTapGestureRecognizer);

            this.mainGrid.Add(this.speechToTextButton, 1, 1);
            this.speechToTextTapGestureRecognizer.Tapped += this.SpeechToTextTapGestureRecognizer_Tapped;

            this.mainGrid.Add(this.commentaryEditorLayout, 0, 1);

            // The buttons are created visible, so this call applies the read-only state to them
            // and to the editor.
            this.ChangeReadOnly(this.isReadOnly);
            return this.mainGrid;
        }

        private void SpeechToTextTapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            SpeechToTextButton_Clicked(this.isReadOnly);
        }

        private void ClearTextTapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            this.commentaryEditor.Text = string.Empty;
        }

        /// <summary>
        /// Scrolls to the end only when text was appended, meaning both values are non-empty and
        /// the new one starts with the old. Example: with a height of 100 and an editor grown to
        /// 160, it scrolls to y 60. Clearing, first input and edits in the middle do not scroll.
        /// </summary>
        private void CommentaryEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.OldTextValue) || string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }
            if (e.NewTextValue.StartsWith(e.OldTextValue))//only wenn while typing
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await this.commentaryEditorLayout.ScrollToAsync(0, this.commentaryEditor.Height - this.commentaryEditorHeight, false);
                });
            }
        }

        /// <summary>
        /// Resets the viewport to the top when the editor gains focus.
        /// </summary>
        private void CommentaryEditor_Focused(object sender, FocusEventArgs e)
        {
            this.commentaryEditorLayout.ScrollToAsync(0, 0, false);
        }

        /// <summary>
        /// Toggles recognition: when inactive it goes through the permission checks, and when
        /// active it stops the platform hook before resetting local state and the icon.
        /// </summary>
        private void SpeechToTextButton_Clicked(bool readOnly)
        {
            if (this.speechActive == false)
            {
                CheckPermissionAndStartSpeechRecognition();
            }
            else
            {
                this.speechTextHook.StopSpeechRecognition();//just in case something went wrong
                this.StopSpeechRecognition();
            }
        }

        private async void CheckPermissionAndStartSpeechRecognition()
        {
            // The Speech permission is checked first; if it is denied, only the speech alert is
            // shown and the microphone is never checked.
            var currentMicrophonePermissionStatus = await TelmerixHelper.CheckPermissions(new List<Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission> { new Microsoft.Maui.ApplicationModel.Permissions.Speech() }, null);
            if (currentMicrophonePermissionStatus == true)
            {
                bool permissionGranted;
                // The microphone check runs only on platforms other than Android.
                if (LogicHelper.IsCurrentPlatformAndroid)
                {
                    permissionGranted = true; //android speech recognition doesn't seem to need microphone permissions
                }
                else
                {
                    permissionGranted = await TelmerixHelper.CheckPermissions(new List<Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission> { new Microsoft.Maui.ApplicationModel.Permissions.Microphone() }, null);
                }
                if (permissionGranted)
                {
                    InitSpeechRecognition();
                }
                else
                {
                    await NavigationState.NavigationPage.DisplayAlert(Translations.GlobalResources.GeneralInformation, Translations.GlobalResources.PermissionMicrophoneRequest, Translations.GlobalResources.Ok);
                }

            }
            else
            {
                await NavigationState.NavigationPage.DisplayAlert(Translations.GlobalResources.GeneralInformation, Translations.GlobalResources.PermissionSpeechRequest, Translations.GlobalResources.Ok);
            }
        }

        /// <summary>
        /// Reuses the hook if one is held, else resolves it again (StopSpeechRecognition nulls it).
        /// Removing before adding keeps exactly one subscription even if a previous session left
        /// the handler attached.
        /// </summary>
        private void InitSpeechRecognition()
        {
            if (speechTextHook == null)
            {
                this.speechTextHook = DependencyService.Get<ISpeechTextHook>();
            }
            this.speechTextHook.SpeechTextReceived -= this.SpeechTextReceived; //just in case something went wrong
            this.speechTextHook.SpeechTextReceived += this.SpeechTextReceived;

            //add leading space to existing text to get a cleaner separation of the existing text and the results from SpeechToText
            textBeforeSpeech = this.commentaryEditor.Text;
            if (textBeforeSpeech == null)
            {
                textBeforeSpeech = "";
            }
            else
            {
                // A space is added only after non-empty text without one. Example: "Call" becomes
                // "Call ", "Call " stays unchanged, and null becomes "".
                if (textBeforeSpeech.Length > 0)
                {
                    char lastCharacter = textBeforeSpeech[textBeforeSpeech.Length - 1];
                    if (lastCharacter != ' ')
                    {
                        textBeforeSpeech += " ";
                    }
                }
            }
            // The icon switches only after StartSpeechRecognition returns, so it reflects a
            // started session.
            this.speechTextHook.StartSpeechRecognition();
            this.speechActive = true;
            this.speechToTextButton.Source = this.speechActiveImageSource;
        }

        /// <summary>
        /// Runs from a button tap or from a terminated event, and does nothing to the UI if speech
        /// is already inactive. A non-empty placeholder means interim text was showing, so the
        /// pre-speech text is put back and the placeholder removed. The hook is always unsubscribed
        /// and released.
        /// </summary>
        private void StopSpeechRecognition()
        {
            if (speechActive == true)
            {
                this.speechActive = false;
                this.speechToTextButton.Source = this.speechInactiveImageSource;
                if (!String.IsNullOrEmpty(commentaryEditor.Placeholder))
                {
                    commentaryEditor.Text = textBeforeSpeech;
                    commentaryEditor.Placeholder = "";
                }
            }
            if (speechTextHook != null)
            {
                speechTextHook.SpeechTextReceived -= this.SpeechTextReceived;
                speechTextHook = null;
            }
        }

        /// <summary>
        /// Hook events are marshalled to the main thread before touching the editor. Example:
        /// textBeforeSpeech "Call " with e.Text "back" yields "Call back".
        /// </summary>
        private void SpeechTextReceived(object sender, SpeechTextEventArgs e)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                if (e.Text != null)
                {
                    commentaryEditor.Text = this.textBeforeSpeech + e.Text;
                    commentaryEditor.Placeholder = "";
                }
                // This runs after the text branch, so a non-terminated event carrying both values
                // ends with an empty editor showing the placeholder.
                if (e.PlaceholderText != null && !e.IsTerminated)
                {
                    commentaryEditor.Text = "";
                    commentaryEditor.Placeholder = e.PlaceholderText;
                }
                // A terminated event with no text restores the pre-speech text, so a cancelled
                // session leaves no placeholder; StopSpeechRecognition then marks the session
                // inactive.
                if (e.IsTerminated)
                {
                    if (String.IsNullOrEmpty(e.Text))
                    {
                        commentaryEditor.Text = textBeforeSpeech;
                        commentaryEditor.Placeholder = "";
                    }
                    this.StopSpeechRecognition();
                }
                // Scrolls using the same offset as typing (editor height minus viewport height),
                // keeping the newest recognized words in view.
                if (e.Text != null)
                {
                    await this.commentaryEditorLayout.ScrollToAsync(0, this.commentaryEditor.Height - this.commentaryEditorHeight, false);
                }
            } );
        }
    }
}
