using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static MobileApp.Entity;
using ImTools;
using MobileApp.Effects;
using MobileApp.Models;
using MobileApp.ViewModels;
using Rg.Plugins.Popup.Extensions;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Connectivity;
using MobileApp.Controls;

namespace MobileApp.Views
{
    public partial class QuabetecPage : ContentPage
    {
        /// <summary>
        /// Builds one lesson card: a timeline dot, the bell column and a framed panel. Any
        /// exception returns an empty Grid, so a failing lesson shows as a blank row and does not
        /// stop the rest of the week.
        /// </summary>
        async Task<Grid> SchAsync(Entity.ScheduleToWeek scheduleToWeek)
        {
            try
            {
                // GetBellForDay must return at least 13 characters with the start time at 0–4 and
                // the end time at 8–12, e.g. "08:30 - 09:15" gives "08:30" and "09:15". A shorter
                // string throws, and the outer catch then returns an empty Grid, so the whole card
                // disappears.
                string bellStart = GetBellForDay(scheduleToWeek?.Schedule.Bell, scheduleToWeek.DateTime).Substring(0, 5);
                // Reads the bell string again for the end time. It needs the same 13-character
                // layout as the start time.
                string bellEnd = GetBellForDay(scheduleToWeek?.Schedule.Bell, scheduleToWeek.DateTime).Substring(8, 5);
                string discipline = scheduleToWeek?.Schedule?.Discipline?.Title ?? "";
                int lessonId = 0;
                int disciplineId = 0;
                // Lesson and discipline ids stay 0 when there is no lesson. Later lookups treat 0
                // as "none".
                if (scheduleToWeek.Lesson != null)
                {
                    disciplineId = scheduleToWeek.Lesson.DisciplineId;
                    lessonId = scheduleToWeek.Lesson.Id;
                }
                string markToLabel = "";
                // A schedule slot with no Lesson gets an empty Grid at the else branch. Everything
                // below may therefore assume that Lesson is non-null.
                if (scheduleToWeek?.Lesson != null)
                {
                    if (scheduleToWeek.Lesson.Mark?.Count > 0)
                    {
                        // All marks are joined with "/" in list order, e.g. marks 5 and 4 give
                        // "5/4".
                        markToLabel = String.Join("/", scheduleToWeek.Lesson.Mark.Select(x => x.MarkTypeValueId));
                    }
                    else
                    {
                        // Presence is only a fallback when there are no marks. It needs the
                        // setting string to be exactly "true" and a real lesson id.
                        if (showPresence == "true" && lessonId != 0)
                        {
                            if (viewModel?.Presence != null)
                            {
                                // Takes the first presence record for this lesson. Its Value
                                // becomes the text of the mark badge.
                                var presence = viewModel.Presence.FirstOrDefault(x => x.LessonId == lessonId)?.Value;
                                if (presence != null)
                                {
                                    markToLabel = presence;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No lesson means no card. The caller gets an empty Grid rather than null.
                    return new Grid();
                }
                DateTime day_date = scheduleToWeek.DateTime;
                string lesson = "";
                string okno = "";
                string lessonTheme = "";
                string lessonMaterial = "";

                if (scheduleToWeek?.Schedule?.Bell?.Title != null)
                {
                    // The bell title must contain a space. The text before the first space becomes
                    // the lesson number, e.g. "3 урок ..." gives "3 урок". Without a space,
                    // IndexOf returns -1, Substring throws, and the card is replaced by an empty
                    // Grid.
                    lesson = scheduleToWeek.Schedule.Bell.Title.Substring(0, scheduleToWeek.Schedule.Bell.Title.IndexOf(" ")) + " урок";
                }
                if (scheduleToWeek?.Schedule?.Room?.Title != null)
                {
                    // The room prefix is added only when a room title exists. An empty okno later
                    // suppresses the comma.
                    okno = "каб. " + scheduleToWeek.Schedule.Room?.Title;
                }

                if (scheduleToWeek.Lesson?.Theme != null)
                {
                    // The theme is HTML-decoded because the label below renders it as Html.
                    if (scheduleToWeek.Lesson?.Theme.Length > 0)
                    {
                        lessonTheme = System.Net.WebUtility.HtmlDecode(scheduleToWeek.Lesson?.Theme);
                    }
                }
                if (scheduleToWeek.Lesson?.Materials != null)
                {
                    lessonMaterial = scheduleToWeek.Lesson.Materials;
                }

                // homework, late, PrevLessonId, pId and IsLoadHomework are page fields, not
                // locals. Each call resets them before use, so one card's values do not leak into
                // the next.
                homework = "";
                // Matches on lesson (its day and bell) and discipline. LastOrDefault takes the newest
                // entry when the list holds several for the same slot.
                var myHw = viewModel.MyHomeWork.LastOrDefault(x => x.LessonId == lessonId && x.DisciplineId == disciplineId);
                if (myHw != null)
                {
                    homework = myHw.HomeWork;
                }

                string teach = "";

                if (scheduleToWeek.Schedule?.Teacher != null)
                {
                    teach = scheduleToWeek.Schedule.Teacher?.FIO;
                }

                string markComment = "";
                string markedDate = "";
                if (scheduleToWeek.Lesson != null && scheduleToWeek.Lesson.Mark != null && scheduleToWeek.Lesson.Mark.Count > 0)
                {
                    // Only the first mark that has a comment is shown. Comments on other marks of
                    // the same lesson are not.
                    markComment = scheduleToWeek.Lesson?.Mark.FirstOrDefault(x => x.Comment != null)?.Comment ?? "";
                    // The date is taken from the mark whose value text equals the whole badge
                    // text. With several marks, e.g. "5/4", no single mark matches and the date
                    // stays empty. The same happens for a presence value.
                    markedDate = scheduleToWeek.Lesson?.Mark.FirstOrDefault(x => x.MarkTypeValueId.ToString() == markToLabel)?.CreatedDate.Date.ToString("dd.MM.yyyy") ?? "";
                }

                // An exception here leaves IsLoadHomework at whatever value it held before. The
                // empty catch keeps the card rendering.
                try
                {
                    // Unlike the homework lookup above, this one ignores discipline. Any entry for
                    // the same lesson decides whether the pupil may upload files.
                    var nmhw = viewModel.MyHomeWork.LastOrDefault(x => x.LessonId == lessonId);
                    if (nmhw != null)
                    {
                        // IsLoadHomeWork is nullable. Null is treated as "uploads not allowed".
                        if (nmhw.IsLoadHomeWork != null)
                            IsLoadHomework = (bool)nmhw.IsLoadHomeWork;
                        else
                            IsLoadHomework = false;
                    }
                    else
                    {
                        IsLoadHomework = false;
                    }
                }
                catch (Exception e)
                {

                }

                try
                {
                    // Lateness comes from the local SQLite table. Only active rows for this lesson
                    // count.
                    var query = AppSetting.Get.dbClassAsync.Table<Late>();
                    late = "";
                    // .Result blocks on the async query so the value is ready before the card is
                    // built. Minutes is nullable, and null means no lateness label.
                    var data = query.FirstOrDefaultAsync(m => m.LessonId == lessonId && m.Active == true).Result?.Minutes;
                    if (data != null)
                    {
                        // Example: Minutes = 7 gives "Опоздание на 7 мин.".
                        late = "Опоздание на " + data.ToString() + " мин.";
                    }
                }
                catch(Exception e)
                {

                }
                // PrevLessonId is held as text for PrepFilesStack. pId is the same id as an int
                // for the teacher-files query. Both fall back to "" and 0 when there is no
                // discipline.
                PrevLessonId = "";
                if (disciplineId != 0)
                {
                    // The previous lesson of the same discipline before this day is where teacher
                    // files and the pupil's uploads are looked up.
                    var pLessonId = viewModel.GetPrevLessonId(day_date, disciplineId);
                    PrevLessonId = pLessonId.ToString();
                }
                pId = 0;
                // A failed parse leaves pId at 0, which matches no lesson in the teacher-files
                // query.
                if (Int32.TryParse(PrevLessonId, out int parsedLessonId))
                {
                    pId = parsedLessonId;
                }
                // Three columns: the timeline dot (Auto), the bell times (Auto), and the card,
                // which takes the remaining width (Star).
                Grid timeTable = new Grid
                {
                    Margin = new Thickness(0, 2, 0, 2),
                    Padding = new Thickness(0, 2, 0, 2),
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            },
                    ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            }
                };

                // Round dot with a 3-unit vertical line below it. Stacked cards form a continuous
                // timeline.
                StackLayout timeTableDots = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(15, 5, 5, 5)
                };
                var dotImgForDots = new Image()
                {
                    Source = "round",
                    WidthRequest = 12,
                    HeightRequest = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                timeTableDots.Children.Add(dotImgForDots);
                timeTableDots.Children.Add(new BoxView
                {
                    Color = Color.FromHex("#045772"),
                    WidthRequest = 3,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                });
                timeTable.Children.Add(timeTableDots, 0, 0);
                StackLayout stackGridLessons = new StackLayout
                {
                    Margin = new Thickness(5, 5, 5, 5)
                };
                stackGridLessons.Children.Add(new Label
                {
                    Text = bellStart,
                    Style = (Style)Application.Current.Resources["quabetec_black_label"],
                    FontSize = 14.8,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                });
                // Only the number part of the bell title is kept, e.g. "3 урок" gives "3".
                var strLesson = "";
                if (lesson.Length > 0)
                {
                    strLesson = lesson.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                stackGridLessons.Children.Add(new Label
                {
                    Text = strLesson,
                    TextColor = Color.FromHex("#585858"),
                    FontSize = 30,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                });
                stackGridLessons.Children.Add(new Label
                {
                    Text = bellEnd,
                    TextColor = Color.FromHex("#585858"),
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.EndAndExpand
                });
                timeTable.Children.Add(stackGridLessons, 1, 0);
                StackLayout gridFrameStack = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(5, 5, 15, 5),
                    Orientation = StackOrientation.Vertical,
                };

                Frame gridFrame = new Frame()
                {
                    CornerRadius = 10,
                    HasShadow = false,
                    Padding = 0
                };

                // The frame colour follows the system light or dark theme, using two resources
                // that must both exist in the application resources.
                gridFrame.SetAppThemeColor(
                    BackgroundColorProperty,
                    light: (Color)Application.Current.Resources["quabetec_frameLesson_light"],
                    dark: (Color)Application.Current.Resources["quabetec_frameLesson_dark"]);


                // userPanel rows: 0 holds the subject plus the mark badge in column 1, 1 holds the
                // lesson/room line, and 2 holds the details. Rows 1 and 2 span both columns.
                Grid userPanel = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
                            {
                                new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                                new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                                new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                            },
                    ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                            }
                };
                StackLayout InfoLesson = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0,
                    Margin = new Thickness(15, 15, 15, 15)
                };
                InfoLesson.Children.Add(new Label
                {
                    Text = discipline,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)Application.Current.Resources["quabetec_black_label"],
                    HorizontalTextAlignment = TextAlignment.Start
                });
                userPanel.Children.Add(InfoLesson, 0, 0);

                // The mark badge appears only when there is a mark or, as a fallback, a presence
                // value.
                if (markToLabel != "")
                {
                    var markLabel = new Label()
                    {
                        Text = markToLabel,
                        FontSize = 25,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.End,
                        Margin = 0,
                        Padding = new Thickness(0, 0, 0, -5)
                    };
                    var nameMarkLabel = new Label()
                    {
                        Text = "Оценка",
                        FontSize = 12,
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Start,
                        Margin = 0,
                        Padding = 0
                    };
                    StackLayout labelMarkTable = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Margin = 0,
                        Padding = 0,
                        Children =
                                {
                                    markLabel,
                                    nameMarkLabel
                                }
                    };
                    // GetColorMarks picks the badge frame from the mark text. Its Content is
                    // replaced right after, so only its styling is used.
                    var markFrame = GetColorMarks(markToLabel);

                    markFrame.Content = labelMarkTable;
                    // "Н" gets no tooltip, since it carries no mark date.
                    if (markToLabel != "Н")
                    {
                        TooltipEffect.SetPosition(markFrame, TooltipPosition.Left);
                        TooltipEffect.SetBackgroundColor(markFrame, Color.LightGray);
                        TooltipEffect.SetText(markFrame, "Дата проставления оценки: " + markedDate);
                        TooltipEffect.SetTextColor(markFrame, Color.Black);
                        TooltipEffect.SetHasTooltip(markFrame, true);
                    }
                    userPanel.Children.Add(markFrame, 1, 0);
                }

                StackLayout InfoUserPanel = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(15, 5, 15, 15),
                    Padding = 0
                };
                // The comma appears only when a room exists, e.g. "3 урок, каб. 12" or just "3
                // урок".
                string comma = "";
                if (okno.Length > 0)
                {
                    comma = ", ";
                }
                InfoUserPanel.Children.Add(new Label
                {
                    Text = $"{lesson}{comma}{okno}",
                    Style = (Style)Application.Current.Resources["quabetec_black_label"],
                    HorizontalTextAlignment = TextAlignment.Start
                });
                // Lesson is non-null here. A lesson without a matching code below shows no form
                // label.
                var scheduleFormType = scheduleToWeek.Lesson.FormType;
                string formLesson = "";


                // Form-of-study codes 0–4. Any other value leaves the label empty.
                switch (scheduleFormType)
                {
                    case 0:
                        formLesson = "Очный";
                        break;
                    case 1:
                        formLesson = "Очный-дежурная группа";
                        break;
                    case 2:
                        formLesson = "ДО-Онлайн";
                        break;
                    case 3:
                        formLesson = "ДО-кейс электронный";
                        break;
                    case 4:
                        formLesson = "ДО-кейс бумажный";
                        break;
                    default:
                        formLesson = "";
                        break;
                }

                InfoUserPanel.Children.Add(new Label
                {
                    Text = formLesson,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                });

                userPanel.Children.Add(
                    InfoUserPanel,
                    0, 1);
                // The span is set after the Add, because the column span applies to the already
                // placed child.
                Grid.SetColumnSpan(InfoUserPanel, 2);
                StackLayout infoFileLesson = new StackLayout
                {
                    Margin = new Thickness(15, 0, 15, 15)
                };
                if (lessonTheme != "")
                {
                    StackLayout themeStack = new StackLayout();
                    themeStack.Children.Add(new Label
                    {
                        Text = "Тема урока:",
                        TextColor = Color.Gray,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Italic,
                    });
                    themeStack.Children.Add(new Label
                    {
                        Text = lessonTheme,
                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                        TextType = TextType.Html
                    });
                    infoFileLesson.Children.Add(themeStack);
                }
                if (lessonMaterial != "")
                {
                    StackLayout themeStack = new StackLayout();
                    themeStack.Children.Add(new Label
                    {
                        Text = "Материалы урока:",
                        TextColor = Color.Gray,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Italic,
                    });
                    themeStack.Children.Add(new Label
                    {
                        Text = lessonMaterial,
                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                    });
                    infoFileLesson.Children.Add(themeStack);
                }
                
                // Teacher files are keyed on the previous lesson's id (pId), not this lesson's id.
                // This is a synchronous query on a separate connection from the lateness query.
                var teacherFiles = AppSetting.Get.dbClass.Table<TeacherFiles>().Where(x => x.Active == true && x.LessonId == pId).ToList();

                // The homework block appears when there is either homework text or at least one
                // teacher file.
                if (homework != "" || teacherFiles.Count() > 0)
                {
                    // The separator is drawn only when a theme block sits above.
                    if (lessonTheme != "")
                        infoFileLesson.Children.Add(GrayLine());
                    StackLayout homeworkStack = new StackLayout();
                    homeworkStack.Children.Add(new Label
                    {
                        Text = "Домашнее задание:",
                        TextColor = Color.Gray,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Italic,
                    });
                    if (homework != "")
                    {
                        homeworkStack.Children.Add(new Label
                        {
                            Text = homework,
                            Style = (Style)Application.Current.Resources["quabetec_black_label"],
                            TextType = TextType.Html
                        });
                    }

                    string url = "";
                    bool zoomLesOnl = false;
                    if (homework.Contains("http") && homework.Contains("zoom.us"))
                    {
                        int posStart = homework.IndexOf("http");
                        int posEnd = homework.IndexOf("\n", posStart);
                        if (posEnd < 0)
                            posEnd = homework.Length;
                        
                        url = homework.Substring(posStart, posEnd - posStart);
                        zoomLesOnl = true;
                    }
                    // The frame is always built, but it is added to the stack only when a link was
                    // found.
                    Frame onlLesFrame = new Frame()
                    {
                        BorderColor = Color.FromHex("#045772"),
                        BackgroundColor = Color.Transparent,
                        CornerRadius = 5,
                        HeightRequest = 30,
                        WidthRequest = 130,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Start,
                        Padding = 0,
                        Margin = new Thickness(0, 5, 0, 0),
                        IsVisible = zoomLesOnl
                    };

                    Image imageVideo = new Image()
                    {
                        Source = "video_call_24px",
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 0, 10, 0)
                    };
                    Label labelZoom = new Label
                    {
                        Text = "Видеоурок",
                        TextColor = Color.FromHex("#045772"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    StackLayout StackZoom = new StackLayout()
                    {
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Spacing = 0,
                        Margin = 0
                    };
                    StackZoom.Children.Add(imageVideo);
                    StackZoom.Children.Add(labelZoom);
                    onlLesFrame.Content = StackZoom;

                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.Tapped += (s, e) =>
                    {
                        // Needs an AppSettings row titled "DeltaTimeToLesson". First() throws
                        // inside the tap handler if the row is missing. An unparsable value gives
                        // delta 0.
                        Double.TryParse(AppSetting.Get.dbClass.Table<AppSettings>().First(m => m.Title == "DeltaTimeToLesson").Value, out double delta);
                        DateTime now = DateTime.Now;
                        // day_date is the lesson day, and delta is added in hours. E.g. delta 9
                        // gives 09:00, so the link opens between 07:00 and 11:00 that day. Outside
                        // ±120 minutes only a toast is shown.
                        DateTime lessonDate = day_date.AddHours(delta);
                        if (Math.Abs((now - lessonDate).TotalMinutes) <= 120)
                        {
                            // Not awaited, so the handler returns at once. Launch failures are not
                            // observed here.
                            Launcher.OpenAsync(url);
                        }
                        else
                        {
                            DependencyService.Get<IToastMessage>().ShortAlert("Попробуйте перейти по ссылке позже");
                        }
                    };
                    onlLesFrame.GestureRecognizers.Add(tapGesture);
                    if (zoomLesOnl)
                    {
                        homeworkStack.Children.Add(onlLesFrame);
                    }

                    // addTeacherFiles is called without arguments. It reads page state, so it must
                    // run after pId is set above.
                    homeworkStack.Children.Add(addTeacherFiles());
                    infoFileLesson.Children.Add(homeworkStack);
                }

                // The "your files" block appears only when this slot allows uploads.
                if (IsLoadHomework == true)
                {
                    if (homework != "")
                        infoFileLesson.Children.Add(GrayLine());
                    // stackMyFiles is a page field. PrepFilesStack fills whichever stack was
                    // assigned last, so this assignment must come before the call.
                    stackMyFiles = new StackLayout();
                    stackMyFiles.Children.Add(new Label
                    {
                        Text = "Ваши файлы:",
                        TextColor = Color.Gray,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Italic,
                    });
                    // "0" is how GetPrevLessonId's result reads when no previous lesson was found.
                    // Files are not loaded then.
                    if (PrevLessonId != "" && PrevLessonId != "0")
                    {
                        PrepFilesStack(PrevLessonId);
                    }
                    infoFileLesson.Children.Add(stackMyFiles);
                }

                // Mark comment and lateness share one block behind a separator.
                if (markComment != "" || late != "")
                {
                    infoFileLesson.Children.Add(GrayLine());

                    StackLayout commentStack = new StackLayout();
                    if (markComment != "")
                    {
                        commentStack.Children.Add(new Label
                        {
                            Text = "Комментарий:",
                            TextColor = Color.Gray,
                            FontSize = 14,
                            FontAttributes = FontAttributes.Italic,
                        });
                        commentStack.Children.Add(new Label
                        {
                            Text = markComment,
                            Style = (Style)Application.Current.Resources["quabetec_black_label"],
                            FontSize = 14,
                            Margin = new Thickness(0, 0, 0, 5)
                        });
                    }
                    if (late != "")
                    {
                        commentStack.Children.Add(new Label
                        {
                            Text = late,
                            TextColor = Color.Orange,
                            FontSize = 14,
                            Margin = new Thickness(0, 5, 0, 0),
                            FontAttributes = FontAttributes.Italic,
                        });
                    }
                    infoFileLesson.Children.Add(commentStack);
                }

                if (teach != "")
                {
                    StackLayout teachStack = new StackLayout();
                    teachStack.Orientation = StackOrientation.Horizontal;
                    teachStack.Padding = new Thickness(0, 10, 0, 0);
                    // The name must have at least three space-separated parts, e.g. "Surname Name
                    // Patronymic" gives "Surname N.P.". Fewer parts throw, and the card becomes an
                    // empty Grid.
                    var arrTeach = teach.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var teach1 = arrTeach[0] + " " + arrTeach[1].Substring(0, 1) + "." + arrTeach[2].Substring(0, 1) + ".";
                    teachStack.Children.Add(new Label
                    {
                        Text = teach1,
                        TextColor = Color.Gray,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        FontAttributes = FontAttributes.Italic,
                    });
                    infoFileLesson.Children.Add(teachStack);
                }

                userPanel.Children.Add(infoFileLesson, 0, 2);
                // Details go in row 2 across both columns, under the subject and the badge.
                Grid.SetColumnSpan(infoFileLesson, 2);

                gridFrame.Content = userPanel;
                gridFrameStack.Children.Add(gridFrame);

                timeTable.Children.Add(gridFrameStack, 2, 0);

                return timeTable;
            }
            catch (Exception)
            {
                return new Grid();
            }
        }

#if false // the week list of another layout (ScheduleWeek, the week carousel, MyLessons*/FormLesson_* page resources: declared nowhere); nothing calls it
        /// <summary>
        /// Rebuilds the whole week. For each day it adds two children to week, a header and then
        /// its content. The tap handler relies on this pairing.
        /// </summary>
        void SchWeekAsync(ScheduleWeek scheduleWeek)
        {
            // Cleared first so that repeated calls do not stack the same week twice.
            week.Children.Clear();
            // Sunday has no entry. A Sunday date in DayWeeks throws KeyNotFoundException when the
            // header is built.
            var dayOfWeek = new Dictionary<DayOfWeek, string>
            {
                {DayOfWeek.Monday, Resources["MyLessonsMonday"].ToString() },
                {DayOfWeek.Tuesday, Resources["MyLessonsTuesday"].ToString() },
                {DayOfWeek.Wednesday, Resources["MyLessonsWednesday"].ToString() },
                {DayOfWeek.Thursday, Resources["MyLessonsThursday"].ToString() },
                {DayOfWeek.Friday, Resources["MyLessonsFriday"].ToString() },
                {DayOfWeek.Saturday, Resources["MyLessonsSaturday"].ToString() }
            };
            // An empty DayWeeks leaves week empty, and nothing at all is shown.
            if (scheduleWeek.DayWeeks.Any())
            {
                foreach (var dayWeek in scheduleWeek.DayWeeks)
                {
                    // Compares the full DateTime with today at midnight, so only dates with no
                    // time part set DayNow.
                    if (dayWeek.DateTime == DateTime.Today)
                        DayNow = dayWeek.DateTime.Date;
                    var stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(15, 0),
                        Spacing = 0,
                        Children =
                        {
                            new Label
                            {
                                // The day name comes from page resources, and the month name from
                                // MonthInRus. Today's header is drawn in the accent colour, other
                                // days in gray.
                                Text = dayOfWeek[dayWeek.DateTime.DayOfWeek] + ", ",
                                Style = (Style) Application.Current.Resources["quabetec_black_label"],
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                VerticalOptions = LayoutOptions.End,
                                TextColor = dayWeek.DateTime.Date == DateTime.Now.Date
                                    ? Color.FromHex("#536878")
                                    : Color.Gray
                            },
                            new Label
                            {
                                Text = $"{dayWeek.DateTime.Day} {MonthInRus(dayWeek.DateTime.Month)}",
                                Style = (Style) Application.Current.Resources["quabetec_black_label"],
                                FontSize = 34,
                                FontAttributes = FontAttributes.Bold,
                                VerticalOptions = LayoutOptions.End,
                                TextColor = dayWeek.DateTime.Date == DateTime.Now.Date
                                    ? Color.FromHex("#536878")
                                    : Color.Gray
                            },
                        },
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer()
                        }
                    };
                    // Tapping a header works like an accordion. It toggles that day and collapses
                    // the others.
                    stackLayout.GestureRecognizers[0].Tapped += (s, e) =>
                    {
                        if (week.Children.Any())
                        {
                            StackLayout visibleContent;
                            StackLayout invisibleContent;
                            ImageButton visibleButton;
                            ImageButton invisibleButton;
                            // Page index 0 means the right/left pair is treated as visible. Any
                            // other index swaps them. The two panes mirror each other's day order.
                            if (week.CurrentPageIndex == 0)
                                (visibleContent, invisibleContent, visibleButton, invisibleButton) = (right, left, buttonRight, buttonLeft);
                            else
                                (visibleContent, invisibleContent, visibleButton, invisibleButton) = (left, right, buttonLeft, buttonRight);

                            // IndexOf works on the day object captured by this closure. It relies
                            // on the visible pane holding one child per day in DayWeeks order.
                            var index = scheduleWeek.DayWeeks.IndexOf(dayWeek);
                            // A second tap on an open day closes it and resets the arrow.
                            if (((StackLayout)visibleContent.Children[index]).IsVisible)
                            {
                                ((StackLayout)visibleContent.Children[index]).IsVisible = false;
                                visibleButton.Source = "arrow_down_24px";
                            }
                            else
                            {
                                // Before opening a day, every day in the visible pane is closed
                                // and the arrow at Parent.Parent.Children[0] is reset. That arrow
                                // is found through the tree structure, so changing the nesting
                                // breaks this lookup.
                                for (int i = 0; i < visibleContent.Children.Count; i++)
                                {
                                    ((StackLayout)visibleContent.Children[i]).IsVisible = false;
                                    ((ImageButton)((StackLayout)visibleContent.Parent.Parent).Children[0]).Source = "arrow_down_24px";
                                }
                                ((StackLayout)visibleContent.Children[index]).IsVisible = true;
                                visibleButton.Source = "arrow_up_24px";
                            }
                            // When the tapped day ends up closed, the other pane is also fully
                            // collapsed, so both panes agree.
                            if (!((StackLayout)visibleContent.Children[index]).IsVisible)
                            {
                                foreach (var child in invisibleContent.Children)
                                {
                                    ((StackLayout)child).IsVisible = false;
                                    invisibleButton.Source = "arrow_down_24px";
                                }
                            }
                        }
                    };

                    week.Children.Add(stackLayout);

                    // Only today's day starts expanded.
                    var stackContent = new StackLayout
                    {
                        IsVisible = dayWeek.DateTime.Date == DateTime.Now.Date,
                        Spacing = 0
                    };

                    // A non-empty Error is shown in red above the lessons. Lessons are still
                    // listed if any exist.
                    if (scheduleWeek.Error != "")
                    {
                        var error = new Label
                        {
                            Text = scheduleWeek.Error,
                            FontSize = 14,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = Color.Red,
                            FontAttributes = FontAttributes.Italic,
                        };
                        var openClose = new StackLayout
                        {
                            Children =
                            {
                                error,
                            }
                        };
                        var content = new StackLayout
                        {
                            Children =
                            {
                                openClose,
                            }
                        };
                        stackContent.Children.Add(content);
                    }
                    // A day with no slots shows the "no lessons" note instead.
                    if (dayWeek.ScheduleToWeek.Any())
                    {
                        foreach (var day in dayWeek.ScheduleToWeek)
                        {
                            // Four columns, but only 0–2 are used: dot, bell and card.
                            var layout = new Grid
                            {
                                Margin = new Thickness(0, 2, 0, 2),
                                Padding = new Thickness(0, 2, 0, 2),
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                RowDefinitions =
                                    {
                                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                    },
                                ColumnDefinitions =
                                    {
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                                    }
                            };
                            var dot = new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(15, 5, 5, 5)
                            };
                            var dotImg = new Image()
                            {
                                Source = "round",
                                WidthRequest = 12,
                                HeightRequest = 12,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Start
                            };
                            dot.Children.Add(dotImg);
                            dot.Children.Add(new BoxView
                            {
                                Color = Color.FromHex("#045772"),
                                WidthRequest = 3,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            });
                            layout.Children.Add(dot, 0, 0);
                            var dots = new StackLayout
                            {
                                Margin = new Thickness(5, 5, 5, 5)
                            };
                            dots.Children.Add(new Label
                            {
                                Text = GetBellForDay(day.Schedule.Bell, day.DateTime).Substring(0, 5),
                                Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                FontSize = 14.8,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                            });
                            var lessonStr = "";
                            // A null bell title leaves the number empty here.
                            if (day.Schedule?.Bell?.Title != null)
                            {
                                lessonStr = day.Schedule.Bell.Title.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
                            }
                            dots.Children.Add(new Label
                            {
                                Text = lessonStr,
                                TextColor = Color.FromHex("#585858"),
                                FontSize = 30,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            });
                            dots.Children.Add(new Label
                            {
                                Text = GetBellForDay(day.Schedule.Bell, day.DateTime).Substring(8, 5),
                                TextColor = Color.FromHex("#585858"),
                                FontSize = 14,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.EndAndExpand
                            });

                            layout.Children.Add(dots, 1, 0);

                            var gridFrameStack = new StackLayout()
                            {
                                VerticalOptions = LayoutOptions.Fill,
                                Margin = new Thickness(5, 5, 15, 5),
                                Orientation = StackOrientation.Horizontal,
                            };

                            #region gridFrame

                            var frame = new Frame
                            {
                                CornerRadius = 10,
                                BackgroundColor = Color.FromHex("#536878"),
                                HasShadow = false,
                                Padding = 0
                            };
                            var panel = new Grid
                            {
                                ColumnSpacing = 0,
                                RowSpacing = 0,
                                RowDefinitions =
                                    {
                                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                                    },
                                ColumnDefinitions =
                                    {
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                    }
                            };
                            var stack = new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Padding = 0,
                                Margin = new Thickness(15, 15, 15, 15)
                            };
                            stack.Children.Add(new Label
                            {
                                Text = day.Schedule?.Discipline?.Title ?? "",
                                FontSize = 16,
                                FontAttributes = FontAttributes.Bold,
                                Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                HorizontalTextAlignment = TextAlignment.Start
                            });
                            panel.Children.Add(stack, 0, 0);
                            if (day.Lesson != null)
                            {
                                // Marks are joined with "/" as in SchAsync. There is no presence
                                // fallback and no date tooltip in this view.
                                if (day.Lesson.Mark?.Count > 0)
                                {
                                    var markToLabel = String.Join("/", day.Lesson.Mark.Select(x => x.Value));
                                    var markLabel = new Label()
                                    {
                                        Text = markToLabel,
                                        FontSize = 25,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = Color.Black,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        VerticalTextAlignment = TextAlignment.End,
                                        Margin = 0,
                                        Padding = new Thickness(0, 0, 0, -5)

                                    };
                                    var nameMarkLabel = new Label()
                                    {
                                        Text = "Оценка",
                                        FontSize = 12,
                                        TextColor = Color.Black,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        VerticalTextAlignment = TextAlignment.Start,
                                        Margin = 0,
                                        Padding = 0
                                    };
                                    var labelMarkTable = new StackLayout()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Margin = 0,
                                        Padding = 0,
                                        Children =
                                        {
                                            markLabel,
                                            nameMarkLabel
                                        }
                                    };

                                    var markFrame = GetColorMarks(markToLabel);

                                    markFrame.Content = labelMarkTable;
                                    panel.Children.Add(markFrame, 1, 0);
                                }
                            }

                            var stackWindow = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Margin = new Thickness(15, 5, 15, 15),
                                Padding = 0
                            };
                            var comma = "";
                            var okno = "";
                            // The room is shown only when the bell title is also present. The
                            // comma depends on the room alone.
                            if (day.Schedule?.Bell?.Title != null)
                            {
                                if (day.Schedule.Room?.Title != null)
                                {
                                    okno = "каб. " + day.Schedule.Room.Title;
                                    comma = ", ";
                                }
                            }

                            stackWindow.Children.Add(new Label
                            {
                                Text = $"{lessonStr} урок{comma}{okno}",
                                Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                HorizontalTextAlignment = TextAlignment.Start
                            });
                            // The lesson's form type takes precedence. The schedule's form type is
                            // used when there is no lesson.
                            var lessonFormType = day.Lesson?.FormType ?? day.Schedule.FormType;
                            string formLesson = "";


                            switch (lessonFormType)
                            {

                                case 0:
                                    // IsDayTime is nullable. For code 0 with null, neither the
                                    // suffix nor "Очный" is set, so the form label stays empty.
                                    if (day.IsDayTime == true)
                                    {
                                        formLesson = "Очный";
                                        var dayNight = new Label
                                        {
                                            Text = " (день.об.)",
                                            TextColor = Color.Gray,
                                            FontSize = 12,
                                            VerticalOptions = LayoutOptions.Center
                                        };
                                        stackWindow.Children.Add(dayNight);
                                    }
                                    else if (day.IsDayTime == false)
                                    {
                                        formLesson = "Очный";
                                        var dayNight = new Label
                                        {
                                            Text = " (ноч.об.)",
                                            TextColor = Color.Gray,
                                            FontSize = 12,
                                            VerticalOptions = LayoutOptions.Center
                                        };
                                        stackWindow.Children.Add(dayNight);
                                    }
                                    break;
                                case 1:
                                    // Codes 1–4 read their text from page resources. A missing key
                                    // throws here.
                                    formLesson = Resources["FormLesson_DistanceGroup"].ToString();
                                    break;
                                case 2:
                                    formLesson = Resources["FormLesson_DistanceOnline"].ToString();
                                    break;
                                case 3:
                                    formLesson = Resources["FormLesson_DistanceElectronic"].ToString();
                                    break;
                                case 4:
                                    formLesson = Resources["FormLesson_DistancePaper"].ToString();
                                    break;
                                default:
                                    formLesson = "";
                                    break;

                            }

                            stackWindow.Children.Add(new Label
                            {
                                Text = formLesson,
                                TextColor = Color.Gray,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                            });

                            panel.Children.Add(
                                stackWindow,
                                0, 1);

                            var infoFileLesson = new StackLayout
                            {
                                Margin = new Thickness(15, 0, 15, 15)
                            };
                            // Without a lesson the details area stays empty, including the teacher
                            // line.
                            if (day.Lesson != null)
                            {
                                var markComment = "";

                                if (day.Lesson.Mark != null)
                                {
                                    markComment = day.Lesson.Mark.FirstOrDefault(x => x.Comment != null)?.Comment ?? "";
                                }
                                string themeStr = "";
                                string fileStr = "";

                                if (day.Lesson.Theme != null)
                                {
                                    if (day.Lesson.Theme.Length > 0)
                                    {
                                        themeStr = System.Net.WebUtility.HtmlDecode(day.Lesson.Theme);
                                    }
                                }

                                if (themeStr != "")
                                {
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = "Материал:",
                                        TextColor = Color.Gray
                                    });
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = themeStr,
                                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                        TextType = TextType.Html
                                    });
                                }
                                if (day.Lesson.Materials != null)
                                    fileStr = day.Lesson.Materials;


                                if (fileStr != "")
                                {
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = "Файлы:",
                                        TextColor = Color.Gray
                                    });

                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = fileStr,
                                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                    });
                                }

                                var homework = "";

                                // Matches on day, bell and lesson, without discipline. The newest
                                // matching entry wins.
                                if (viewModel.MyHomeWork.Any(x => x.LessonObj.Day == dayWeek.DateTime &&
                                                                  x.LessonObj.Bell.Id == day.Schedule.Bell.Id &&
                                                                  x.LessonObj.Lesson.Id == day.Lesson.Id))
                                {
                                    // Where(...).Last() is looked up again with IndexOf, which
                                    // returns the first position equal to that entry. Equality
                                    // comes from the entry type.
                                    var myHw = viewModel.MyHomeWork.IndexOf(viewModel.MyHomeWork.Where(x =>
                                                                                                           x.LessonObj.Day == dayWeek.DateTime &&
                                                                                                           x.LessonObj.Bell.Id == day.Schedule.Bell.Id &&
                                                                                                           x.LessonObj.Lesson.Id == day.Lesson.Id).Last());
                                    homework = viewModel.MyHomeWork[myHw].HomeWork;
                                }
                                if (homework != "")
                                {
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = "Домашнее задание:",
                                        TextColor = Color.Gray
                                    });
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = homework,
                                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                        TextType = TextType.Html
                                    });
                                    // Teacher files are attached only when homework text exists.
                                    // pId is set to this lesson's previous lesson of the same
                                    // discipline before addTeacherFiles reads it.
                                    pId = day.Lesson.DisciplineId != 0 && Int32.TryParse(viewModel.GetPrevLessonId(day.DateTime, day.Lesson.DisciplineId).ToString(), out int prevLessonIdParsed) ? prevLessonIdParsed : 0;
                                    infoFileLesson.Children.Add(addTeacherFiles());
                                }

                                if (markComment != "")
                                {
                                    // The separator above the comment depends on Materials or
                                    // Theme being non-null, even when either is empty.
                                    if (day.Lesson.Materials != null || day.Lesson.Theme != null)
                                    {
                                        infoFileLesson.Children.Add(GrayLine());
                                    }
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = "Комментарий:",
                                        TextColor = Color.Gray
                                    });
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = markComment,
                                        Style = (Style)Application.Current.Resources["quabetec_black_label"],
                                        FontSize = 14,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        Margin = new Thickness(0, 0, 0, 5)
                                    });
                                }
                                // A second block on the same condition adds a separator and a
                                // homework heading after the comment.
                                if (markComment != "")
                                {
                                    infoFileLesson.Children.Add(GrayLine());
                                    infoFileLesson.Children.Add(new Label
                                    {
                                        Text = "Домашнее задание:",
                                        TextColor = Color.Gray
                                    });
                                }
                                if (day.Schedule.Teacher != null)
                                {
                                    var stackTeach = new StackLayout() { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0, 10, 0, 0) };
                                    // The surname is followed by the initials of up to two more
                                    // parts of FIO, e.g. "Surname N.P.".
                                    var arrTeach = day.Schedule.Teacher.FIO.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    var teach = arrTeach.FirstOrDefault() + (arrTeach.Length > 1 ? " " + string.Concat(arrTeach.Skip(1).Take(2).Select(p => p.Substring(0, 1) + ".")) : "");
                                    stackTeach.Children.Add(new Label
                                    {
                                        Text = teach,
                                        TextColor = Color.Gray,
                                        FontSize = 15,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                    });
                                    infoFileLesson.Children.Add(stackTeach);
                                }
                            }

                            panel.Children.Add(infoFileLesson, 0, 2);
                            Grid.SetColumnSpan(infoFileLesson, 2);

                            frame.Content = panel;
                            gridFrameStack.Children.Add(frame);

                            layout.Children.Add(gridFrameStack, 2, 0);

                            #endregion

                            // Each slot is followed by a gray line. The tap handler treats every
                            // child of a day's content as a StackLayout.
                            var layoutContent = new StackLayout
                            {
                                Children =
                                {
                                    layout,
                                    GrayLine()
                                },
                                Spacing = 0
                            };

                            stackContent.Children.Add(layoutContent);
                        }
                    }
                    else
                    {
                        var warning = new Label
                        {
                            Text = "В выбранный день занятий нет",
                            FontSize = 14,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = Color.Gray,
                            FontAttributes = FontAttributes.Italic,
                        };
                        var openClose = new StackLayout()
                        {
                            Children =
                            {
                                warning,
                            }
                        };
                        var content = new StackLayout()
                        {
                            Children =
                            {
                                openClose,
                            }
                        };
                        stackContent.Children.Add(content);
                    }

                    // Adds the content right after its header, keeping the header/content pairing
                    // the tap handler depends on.
                    week.Children.Add(stackContent);
                }
            }
        }
#endif
    }
}
