/*
 * Shows one quiz question as an HTML header with answer buttons below it, records the chosen
 * answer in the QuizManager singleton and shows a feedback overlay. BuildLayout builds the grid,
 * and about 1.5 seconds later it adds one button row per answer. The full-screen overlay is added
 * last, spanning every row. A tap on a button's transparent cover finds the answer's index by its
 * HTML. It then checks the answer against the correct one, marks it as pressed and decides whether
 * the question is finished. CloseOrHide hides the overlay, either from the close image, the timer
 * or the back button, and pops the page once the question is finished or retrying is off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.ViewElement;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Platform;
using MobileApp.Ui.Extension;
using Xamarin.Forms;
using MobileApp.Logic;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helper;

namespace MobileApp.Ui.Pages
{
    public class QuizQuestionPage : ContentPageExtended
    {
        /// <summary>
        /// Pairs a built answer view with the answer HTML it was created from.
        /// </summary>
        public class ButtonElement
        {
            View viewButton;
            string htmlContent;

            public ButtonElement(View viewButton, string htmlContent)
            {
                this.viewButton = viewButton;
                this.htmlContent = htmlContent;
            }

            public View ViewButton
            {
                get { return viewButton; }
                set { viewButton = value; }
            }

            public string HtmlContent
            {
                get { return htmlContent; }
                set { htmlContent = value; }
            }
        }


        private MobileApp.Common.ApiContainer.DataContentPageElement contentElement;

        private CancellableTimer cancellableTimer;
        private string correctAnswer;
        private int answerDisplayTime;

        private Grid generalGridLayout;
        private ScrollView generalScrollView;
        private StackLayout fullScreenLayout;
        private bool autoClose;
        private bool questionFinished;
        private bool canRetry;
        /// <summary>
        /// One flag per answer in Childs[1], by position; a set flag makes further taps on that
        /// answer do nothing.
        /// </summary>
        private bool[] alreadyPressedButtonArray;
        /// <summary>
        /// Static, so each new page overwrites these for all instances; CreateViewButton reads the
        /// list style from here.
        /// </summary>
        private static DesignStylePage currentDesignStyle;
        private static DesignStylePage currentDesignStyleList;

        private List<ButtonElement> list;
        /// <summary>
        /// Count of answer rows added so far; it is also the grid row index of the latest button,
        /// since row 0 holds the header.
        /// </summary>
        private int additionalElement;
        private PageBase pageBase;
        bool firstAppearing = true;

        public QuizQuestionPage(DataContentPageElement contentElement, Boolean isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }
            this.contentElement = contentElement;
            IsModal = isModal;

            // Childs[1] holds the answer elements; each answer's first child carries the button
            // HTML.
            alreadyPressedButtonArray = new bool[this.contentElement.Childs[1].Childs.Length];

            DataContentPageElement correctAnswerElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, this.contentElement.CorrectAnswerElement).Element;
            // A button counts as correct only when its extracted body HTML is exactly equal to
            // this string.
            correctAnswer = correctAnswerElement.Childs[0].Content;
            answerDisplayTime = this.contentElement.AnswerViewAutoClose;
            // AnswerViewAutoClose is in seconds; zero means the overlay gets a close image instead
            // of a timer.
            autoClose = answerDisplayTime != 0;
            canRetry = QuizManager.Instance().QuizElement.ChangeAnswerAllowed;

            EnableBackButtonOverride = true;
            // The navigation-bar back action goes through PopAllowedHook, so it also closes an
            // open overlay before leaving the page.
            CustomBackButtonAction = PopAllowedHook;

            // Update the navigation and status bars
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            currentDesignStyle = contentElement.DesignStylePageSafe();
            currentDesignStyleList = this.contentElement.Childs[1].DesignStylePageSafe();
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);
            base.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyle);

            Content = pageBase.PreparePanel(BuildLayout(), false);
            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if(firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        //On back button pressed while in modal
        protected override Boolean OnBackButtonPressed()
        {
            // A visible overlay is dismissed first; CloseOrHide may still pop the page if the
            // question is finished.
            if (fullScreenLayout.IsVisible){
                CloseOrHide();
                return true; //Do not close the page
            }
            return base.OnBackButtonPressed();
        }

        protected override bool PopAllowedHook()
        {
            if (fullScreenLayout.IsVisible)
            {
                CloseOrHide();
                // False keeps the page on the stack; CloseOrHide alone decides whether it is
                // popped.
                return false;
            }
            return true;
        }

        protected override bool CancellableBackHook()
        {
            return true;
        }



        private View BuildLayout()
        {

            Thickness p = currentDesignStyle.PaddingPlatform;
            Color bg = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(p.Left, p.Top, p.Right, p.Bottom),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition {
                        // Row 0 holds the question header; AddButton appends one auto-height row
                        // per answer below it.
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };

            fullScreenLayout = new StackLayout()
            {
                BackgroundColor = bg,
                Padding = currentDesignStyle.PaddingPlatform,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Stays hidden until ShowAnswerLayout fills it, and is reused for every answer.
            fullScreenLayout.IsVisible = false;

            StackLayout headerLabelLayout = new StackLayout()
            {
                BackgroundColor = bg,
                Padding = currentDesignStyle.PaddingPlatform,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new WebElement(null, ElementType.Html, new DataContentPageElement
                    {
                        Content = contentElement.Childs[0].Content,
                    }, null, null)
                }
            };

            generalGridLayout.Children.Add(headerLabelLayout, 0, 0);

            generalScrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = generalGridLayout
            };

            // Answers are added after a fixed 1.5 second delay and marshalled back to the UI
            // thread, because grid children may only be changed there.
            Task.Delay(1500).ContinueWith(task => {
                Device.BeginInvokeOnMainThread(() =>
                {
                    list = new List<ButtonElement>();
                    for (int i = 0; i < contentElement.Childs[1].Childs.Length; i++)
                    {
                        DataContentPageElement buttonContentElement = contentElement.Childs[1].Childs[i];

                        if (QuizManager.Instance().IsCorrectAnswersFounded(buttonContentElement.Id)
                                || QuizManager.Instance().IsWrongAnswersFounded(buttonContentElement.Id))
                        {
                            // Answers recorded on an earlier visit start out as pressed, so they
                            // can't be counted twice.
                            alreadyPressedButtonArray[i] = true;

                            // An answer already recorded in an earlier visit ends the question
                            // when changing answers is not allowed or when it was the right one.
                            if (!canRetry || QuizManager.Instance().IsCorrectAnswersFounded(buttonContentElement.Id))
                            {
                                questionFinished = true;
                            }
                        }

                        DataContentPageElement button = buttonContentElement.Childs[0];
                        // AddButton both places the view in the grid and returns it, so the list
                        // keeps the same views the page shows.
                        list.Add(new ButtonElement(AddButton(button.Content), button.Content));
                    }
                    // This Add overload takes left, right, top and bottom, with right and bottom
                    // exclusive. With 3 answers, additionalElement is 3, so the overlay spans
                    // column 0 and rows 0 to 3, covering the header and all buttons. Because it is
                    // added last, it is drawn on top.
                    generalGridLayout.Children.Add(fullScreenLayout, 0, 1, 0, additionalElement + 1);
                });
            });

            return generalScrollView;
        }

        private View AddButton(string content)
        {
            View viewButton = CreateViewButton(content);
            // Incremented before use, so the first answer goes to row 1 and the header keeps row
            // 0.
            additionalElement++;
            
            generalGridLayout.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });

            generalGridLayout.Children.Add(viewButton, 0, additionalElement);

            Grid overlayGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition {
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };

            // The transparent cover shares the button's cell and is added after it, so it lies on
            // top of the web content and carries the tap recognizer.
            generalGridLayout.Children.Add(overlayGridLayout, 0, additionalElement);

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (s, e) =>
            {
                // Scrolls to the top so the overlay, which starts at row 0, is in view when it
                // appears.
                generalScrollView.ScrollToAsync(0, 0, true);
                string htmlContent = ButtonElementHelper.GetHtmlBodyContent(viewButton);

                // Maps the tapped view back to its answer position by comparing HTML. The first
                // equal answer wins, and -1 means no answer matched, so the tap does nothing.
                int index = this.GetButtonIndex(htmlContent);
                if (index != -1)
                {
                    // This is the Id of the tapped answer element; it is the key the QuizManager
                    // stores correct and wrong answers under.
                    int questionId = this.contentElement.Childs[1].Childs[index].Id;

                    if (!alreadyPressedButtonArray[index] && !questionFinished)
                    {
                        if (htmlContent == correctAnswer)
                        {
                            // The feedback text is the quiz-wide message followed by this
                            // question's own one: Childs[2] for correct, Childs[3] for wrong.
                            string answerMessage = QuizManager.Instance().QuizElement.Childs[2].Content; //Default answer
                            answerMessage = answerMessage + "<br>" + contentElement.Childs[2].Content;
                            QuizManager.Instance().AddToCorrectAnswers(questionId);
                            //Show full screen with correct layout
                            ShowAnswerLayout(answerMessage);
                            questionFinished = true;
                        }
                        else
                        {
                            string answerMessage = QuizManager.Instance().QuizElement.Childs[3].Content; //Default answer
                            answerMessage = answerMessage + "<br>" + contentElement.Childs[3].Content;
                            QuizManager.Instance().AddToWrongAnswers(questionId);
                            //Show full screen with wrong layout
                            ShowAnswerLayout(answerMessage);
                        }
                        alreadyPressedButtonArray[index] = true;

                        // A wrong answer ends the question only when changing answers is not
                        // allowed. With canRetry true it stays open, and only the pressed button
                        // is blocked.
                        if(!questionFinished)
                        {
                            questionFinished = !canRetry;
                        }

                        if (questionFinished)
                        {
                            // The next map position is recorded once, when the question becomes
                            // finished. It uses Childs[4]'s Id if that element has children,
                            // otherwise -1.
                            if(contentElement.Childs[4].Childs.Length > 0)
                            {
                                QuizManager.Instance().AddToNextMapPostions(contentElement.Childs[4].Id); // Add to next map position
                            }
                            else
                            {
                                QuizManager.Instance().AddToNextMapPostions(-1); // Add default
                            }
                        }
                    }
                }
            };
            overlayGridLayout.GestureRecognizers.Add(tapGesture);
            return viewButton;
        }

        public View CreateViewButton(String content)
        {
            DesignStylePage currentDesignStyleList = QuizQuestionPage.currentDesignStyleList;

            // A 2-unit padding on the inner view lets its border-colored background show as a
            // frame around the content.
            int borderThickness = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;

            RelativeLayout relativeLayout = new RelativeLayout()
            {
                IsClippedToBounds = true
            };

            StackLayoutDefault stackLayout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new WebElement(null, ElementType.Html, new DataContentPageElement
                    {
                        Content = content,
                    }, null, "body {" + "background-color: " + currentDesignStyleList.List.ItemBackgroundColor + "; color: " + currentDesignStyleList.List.ItemTitleTextColor + ";}")
                }
            };

            var content_view = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.BackgroundColor),
                Padding = currentDesignStyleList.List.ItemPaddingPlatform,
            };

            // The stack layout is pinned to the top-left and takes the full width of its parent;
            // its height is left unconstrained.
            relativeLayout.Children.Add(stackLayout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }));

            content_view.Content = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemBorderColor),
                Padding = borderThickness,
                Content = relativeLayout
            };

            return content_view;
        }

        void ShowAnswerLayout(string htmlContent)
        {
            WebElement label = new WebElement(null, ElementType.Html, new DataContentPageElement
            {
                Content = htmlContent,
            }, null, null);

            //Remove all content in overlay layout
            while (fullScreenLayout.Children.Count > 0)
            {
                // Removes the previous answer's message and close image, since the same overlay is
                // refilled on every tap.
                fullScreenLayout.Children.RemoveAt(0);
            }

            if (!autoClose)
            {
                Thickness picMargin = new Thickness(0, 5, 5, 0);
                int picSize = 30;

                ImageDefault ib = new ImageDefault
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    Margin = picMargin,
                    HeightRequest = picSize,
                    WidthRequest = picSize,
                    Source = PlatformHelper.Picture("close"),
                };

                var imageTap = new TapGestureRecognizer();
                imageTap.Tapped += (object sender, EventArgs args) => {
                    CloseOrHide();
                };

                ib.GestureRecognizers.Add(imageTap);

                fullScreenLayout.Children.Add(ib);
            }
            else
            {
                // Any running timer is stopped before a new one is made, so only one countdown can
                // close the overlay.
                cancellableTimer?.StopTimer();
                // Both the delay and the interval are seconds times 1000. For example, 5 gives
                // 5000 ms. The callback stops its own timer, so it closes the overlay once.
                cancellableTimer = new CancellableTimer(() =>
                {
                    cancellableTimer?.StopTimer();
                    CloseOrHide();
                }, answerDisplayTime*1000, answerDisplayTime*1000);
            }

            // The message goes after the close image, so the image sits above the text.
            fullScreenLayout.Children.Add(label);

            fullScreenLayout.IsVisible = true;
        }
        private void CloseOrHide()
        {
            // The timer is stopped here as well, so closing by hand or by back button doesn't
            // leave a pending auto-close.
            cancellableTimer?.StopTimer();
            fullScreenLayout.IsVisible = false;

            //close page if question finished or no retry allowed
            if (!canRetry || questionFinished)
            {
                // The pop is queued on the main thread through the shared navigation page, not
                // through this page's own Navigation property.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Ui.Container.NavigationState.NavigationPage.Navigation.PopAsync(true);
                });
            }
        }

        private int GetButtonIndex(String content)
        {
            for (int i = 0; i < contentElement.Childs[1].Childs.Length; i++)
            {
                // Compares against each answer's first child, the same content each button was
                // built from.
                if (contentElement.Childs[1].Childs[i].Childs[0].Content == content)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
