/*
 * Builds a two-column grid of read-only question and answer text from a ComplexQuestionViewModel
 * each time the binding context changes. Each answer group that has answers gets a thin border
 * row, then one row per answer with a formatted "question: answer" label in the first column. An
 * editable group gets one Edit button in the second column, spanning that group's answer rows. A
 * closing border follows the group flagged IsLast. Rows are appended in order and each child goes
 * on the row just added, so its index is always RowDefinitions.Count - 1.
 */
using System.Linq;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultilineAnswersView : Grid
    {
        public MultilineAnswersView()
        {
            InitializeComponent();

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Clearing children and definitions first makes every rebinding rebuild from scratch
            // instead of stacking onto earlier content; a null or other context type leaves the
            // grid empty.
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            if (BindingContext == null || !(BindingContext is ComplexQuestionViewModel))
            {
                return;
            }


            RowSpacing = 5;
            ColumnSpacing = 10;

            // The star column takes the remaining width for the labels, and the Auto column is
            // sized by the Edit buttons.
            ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(40, GridUnitType.Star)
            });

            ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(40, GridUnitType.Auto)
            });


            var model = BindingContext as ComplexQuestionViewModel;
            if (model?.Answers?.Any() == true)
            {
                foreach (var questionGroup in model.Answers)
                {
                    // Groups with null or empty Answers are skipped entirely, so they get no
                    // border row either.
                    if (questionGroup.Answers == null || !questionGroup.Answers.Any())
                        continue;

                    var topBorder = new BoxView()
                    {
                        HeightRequest = 1,
                        Style = this.Resources["MultiResponseGroupBorder"] as Style
                    };
                    // The border has its own Auto row so the row's height follows the BoxView's
                    // HeightRequest of 1.
                    RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    });

                    Children.Add(topBorder);
                    SetColumnSpan(topBorder, 2);
                    SetColumn(topBorder, 0);
                    SetRow(topBorder, RowDefinitions.Count - 1);

                    Button editGroupButton = null;

                    // Missing color resources fall back to blue text on white.
                    var buttonForegroundColor = this.Resources.ContainsKey("PrimaryBkgDark")
                        ? (Color) this.Resources["PrimaryBkgDark"]
                        : Color.Blue;
                    var buttonBackgroundColor = this.Resources.ContainsKey("White")
                        ? (Color) this.Resources["White"]
                        : Color.White;

                    foreach (var answer in questionGroup.Answers)
                    {
                        FormattedString msg = new FormattedString();
                        // The question and separator share one style and the answer uses another,
                        // so they read differently within a single label.
                        msg.Spans.Add(new Span()
                        {
                            Text = answer.Question,
                            Style = this.Resources["MultiResponseSpanQuestion"] as Style
                        });

                        msg.Spans.Add(new Span()
                        {
                            Text = ": ",
                            Style = this.Resources["MultiResponseSpanQuestion"] as Style
                        });

                        msg.Spans.Add(new Span()
                        {
                            Text = answer.Answer,
                            Style = this.Resources["MultiResponseSpanAnswer"] as Style
                        });


                        var qText = new Label()
                        {
                            FormattedText = msg
                        };

                        RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(40, GridUnitType.Auto)
                        });
                        Children.Add(qText);
                        SetColumn(qText, 0);
                        SetRow(qText, RowDefinitions.Count - 1);
                        // The null check creates only one button per group, placed on the group's
                        // first answer row.
                        if (questionGroup.IsEditable && editGroupButton == null)
                        {
                           editGroupButton = new Button()
                        {
                            Text = "Edit",
                            BackgroundColor = buttonBackgroundColor,
                            TextColor = buttonForegroundColor
                        };
                        // The handler captures this iteration's group, so each button runs its own
                        // group's EditCommand with that group as the parameter.
                        editGroupButton.Clicked += (sender, e) => { questionGroup.EditCommand.Execute(questionGroup); };

                        Children.Add(editGroupButton);
                        SetColumn(editGroupButton, 1);
                        SetRow(editGroupButton, RowDefinitions.Count - 1);
                        }
                       

                       
                    }

                    if (editGroupButton != null)
                    {
                        // The span equals the group's answer count, so it covers every answer row.
                        // For example, a first group with three answers has its border on row 0
                        // and answers on rows 1 to 3, and the button on row 1 spans rows 1, 2 and
                        // 3.
                        SetRowSpan(editGroupButton, questionGroup.Answers.Count);
                    }

                    // Only the group marked last gets a bottom border. Every other group is closed
                    // off by the next group's top border.
                    if (questionGroup.IsLast)
                    {
                        var bottomBorder = new BoxView()
                        {
                            HeightRequest = 1,
                            Style = this.Resources["MultiResponseGroupBorder"] as Style
                        };
                        RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Auto)
                        });

                        Children.Add(bottomBorder);
                        SetColumnSpan(bottomBorder, 2);
                        SetColumn(bottomBorder, 0);
                        SetRow(bottomBorder, RowDefinitions.Count - 1);
                    }
                }

            }
        }
    }
}
