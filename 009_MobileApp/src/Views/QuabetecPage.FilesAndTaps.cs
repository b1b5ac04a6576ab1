/*
 * Builds the file part of the lesson page and handles its week navigation. A tap label lets the
 * user take a photo or pick a file and upload it as homework. The user's and the teacher's files
 * for lesson pId are read from the local database and shown as tappable rows that download or
 * delete them. After an upload or delete, the UserFiles table is fetched again from the server and
 * the lesson's stack is rebuilt through PrepFilesStack, with InitPage run on most paths. Downloads
 * go through a save popup and a MessagingCenter message. Calendar and week taps move
 * AppSetting.selDatePicker through SetDate, and day taps call ChangeDayIndicator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Infoobmen;
using static MobileApp.Entity;
using Rg.Plugins.Popup.Services;
using MobileApp.Views;
using Xamarin.Forms.PlatformConfiguration;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using System.Data;
using Plugin.Media.Abstractions;
using Microcharts;
using Plugin.Connectivity;

namespace MobileApp.Views
{
	public partial class QuabetecPage : ContentPage
	{
		/// <summary>
		/// Returns a label whose tap runs the whole upload flow: choose a source, get a path and
		/// name, confirm, post the file as a multipart form, then report the result in a toast.
		/// </summary>
		Label GetAddFilesLabel()
		{

			Label label = new Label
			{
				Text = "+ Прикрепить задание",
				TextColor = Color.FromHex("#045772"),
				FontSize = 14,
				FontAttributes = FontAttributes.Italic,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 15, 0, 10)
			};
			// The files stack this label is made for: the page field moves on to the next lesson's.
			StackLayout filesStack = stackMyFiles;
			TapGestureRecognizer tapGesture = new TapGestureRecognizer();
			// Each early return below (camera cancelled, nothing picked, confirmation declined,
			// missing file) leaves the handler before InitPage, so the page is refreshed only
			// after the action sheet is dismissed or an upload is tried.
			tapGesture.Tapped += async (s, e) => {
				Dictionary<string, int> DateTimeDictonary = new Dictionary<string, int>();
				DateTimeDictonary.Add("Снимок с камеры", 1);
				DateTimeDictonary.Add("Выбрать файл", 2);
				
				// A null result and the cancel button both skip straight to InitPage; any other
				// answer is looked up in the dictionary to pick case 1 or 2.
				var action = await DisplayActionSheet("Выбор источника:", "Отмена", null, DateTimeDictonary.Keys.ToArray());
				if(action != null && action != "Отмена")
				{
					try
					{
						//Выполнение соответствующего действия для разных типов источника файлов
						var fileTranfer = (filePath: "", fileName: "");
						// The name is a timestamp with hh, a 12-hour hour, so a photo taken at
						// 15:05:09 gets "03.05.09" as its time part and has no AM/PM marker.
						string filename = DateTime.Now.ToString("dd.MM.yyyy_hh.mm.ss") + ".jpg";
						switch (DateTimeDictonary[action])
						{
							case 1:
								if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
								{
									// The photo is compressed to quality 80 at medium size and
									// saved to the album, and the album path is what gets
									// uploaded.
									var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
									{
										CompressionQuality = 80,
										PhotoSize = PhotoSize.Medium,
										SaveToAlbum = true,
										Directory = "EvnoRex",
										Name = filename
									});
									if (file == null) return;
									fileTranfer.filePath = file.AlbumPath;
									fileTranfer.fileName = filename;
								}
								else
									DependencyService.Get<IToastMessage>().LongAlert("Ошибка!");
								break;
							case 2:
								// ChooseFile never throws; it returns ("", "") when the picker is
								// cancelled or fails.
								fileTranfer = await ChooseFile();
								break;
							default:
								break;
						}
						//Отправка файла
						if ((fileTranfer.filePath == "") && (fileTranfer.fileName == "")) return;

						if (!await DisplayAlert("Отправка файла", "Отправить файл \"" + fileTranfer.fileName + "\"", "OK", "Отмена")) return;

						if (!File.Exists(fileTranfer.filePath) || ((fileTranfer.filePath == "") && (fileTranfer.fileName == "")))
						{
							DependencyService.Get<IToastMessage>().LongAlert("Ошибка отправки файла");
							return;
						}
						else
						{
							// The base address comes from the SCHOOL_FILES_URL environment
							// variable when it is set, and "homework" is appended to it.
							string url = (Environment.GetEnvironmentVariable("SCHOOL_FILES_URL") ?? "https://files.diary-service.example/api/m/") + "homework";
							FormUpload.FileParameter file = new FormUpload.FileParameter(File.ReadAllBytes(fileTranfer.filePath), fileTranfer.fileName, "multipart/form-data");
							var dict = new Dictionary<string, object>
							{
								
							};
							// The lesson id is read back from the second child of the files stack, so
							// that child must stay a Label holding the numeric lesson id; a
							// non-numeric text makes Int32.Parse throw, which the outer catch
							// turns into the generic upload error toast.
							string prevLessonId = (filesStack.Children[1] as Label).Text;
							dict.Add("LessonId", Int32.Parse(prevLessonId));
							dict.Add("UserId", AppSetting.Get.currentUser.Id);
							dict.Add("DepartmentId", AppSetting.Get.currentUser.DepartmentId);
							dict.Add("InstituteId", AppSetting.Get.currentUser.Department.InstituteId);
							dict.Add("Title", Path.GetFileNameWithoutExtension(fileTranfer.fileName));
							dict.Add("Token", AppSetting.Get.currentUser.Login.Token);
							// The form carries the lesson, user, department and institute ids, the
							// file name without its extension as Title, and the login token, with
							// the file bytes under the HttpPostedFileBase key.
							dict.Add("HttpPostedFileBase", file);
							
							var userAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/535.2 (KHTML, like Gecko) Chrome/15.0.874.121 Safari/535.2";
							string response_message = "";
							try
							{
								// Task.Run runs the post on a thread-pool thread so the UI is not
								// held while it waits. A network error or an unparsable reply is
								// caught by the inner catch below.
								var response = await Task.Run(() => FormUpload.MultipartFormDataPost(url, userAgent, dict));
								using (var reader = new StreamReader(response.GetResponseStream()))
								{
									// The server's JSON reply is read in full and its error flag
									// alone decides which toast is shown; the refresh below runs
									// in both cases.
									if (JsonConvert.DeserializeObject<FormUpload.MyObject>(reader.ReadToEnd()).error)
										response_message = "Ошибка отправки файла!";
									else
										response_message = "Файл успешно прикреплён! В ближайшее время он будет доступен. Пожалуйста, не пытайтесь загрузить его повторно.";
								}
								DependencyService.Get<IToastMessage>().LongAlert(response_message);

								// The user's file list is fetched again for this user and token,
								// and then the stack for the same lesson id is rebuilt so the new
								// file can appear.
								await AppSetting.Get.UpdateTable(new UserFiles(), new Dictionary<string, string> { { "token", AppSetting.Get.currentUser.Login.Token }, { "userId", AppSetting.Get.currentUser.Id.ToString() } });
								PrepFilesStack(prevLessonId);
							}
							catch (Exception){
								DependencyService.Get<IToastMessage>().LongAlert("Ошибка отправки файла");
							}
						}
					}
					catch (Exception)
					{
						DependencyService.Get<IToastMessage>().LongAlert("Ошибка отправки файла");
					}
				}
				InitPage();
			};
			label.GestureRecognizers.Add(tapGesture);
			return label;
		}
		

		/// <summary>
		/// Builds a vertical stack with one row for each active UserFiles record of lesson pId;
		/// with no matching rows it returns an empty, visible stack.
		/// </summary>
		StackLayout addUserFiles()
		{
			StackLayout myFiles = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			myFiles.IsVisible = true;
			var leson = AppSetting.Get.dbClass.Table<UserFiles>().Where(x => x.Active == true && x.LessonId == pId).ToList();
			foreach (var file in leson)
			{
				string filename = file.Title + file.Type;
				// Each row uses three columns: an icon and a delete glyph sized to their content,
				// with the file name taking the remaining width between them.
				var grid = new Grid
				{
					RowDefinitions = {
				   new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions = {
				   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
				   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
					}
				};
				var imageFile = new Image
				{
					Source = "file_40px",
					Margin = new Thickness(0, 5, 0, 0),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center
				};
				grid.Children.Add(imageFile, 0, 0);
				var labelFile = new Label
				{
					Text = filename,
					TextColor = (Color)Color.FromHex("#045772"),
					HorizontalTextAlignment = TextAlignment.Start,
					FontSize = 14,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(0, 2, 0, 0),
					TextDecorations = TextDecorations.Underline,
				};
				var tapGesture = new TapGestureRecognizer();
				// Each loop pass gets its own file variable, so every row's handler keeps its own
				// record. The lesson id, though, is read from the current stackMyFiles at tap
				// time.
				tapGesture.Tapped += async (s, e) => {
					string prevLessonId = (stackMyFiles.Children[1] as Label).Text;
					string urlOpenFile = (Environment.GetEnvironmentVariable("SCHOOL_FILES_URL") ?? "https://files.diary-service.example/api/m/") + "homework?LessonId=" + prevLessonId
						+ "&Id=" + $"{file.Id}"
						+ "&UserId=" + AppSetting.Get.currentUser.Id 
						+ "&InstituteId=" + AppSetting.Get.currentUser.Department.InstituteId 
						+ "&Type=" + file.Type 
						+ "&Title=" + file.Title
						+ "&Token=" + AppSetting.Get.currentUser.Login.Token 
						+ "&DepartmentId=" + AppSetting.Get.currentUser.Department.Id;
					await DownloadFile(file.Title + file.Type, urlOpenFile);
					return;
				};
				labelFile.GestureRecognizers.Add(tapGesture);
				grid.Children.Add(labelFile, 1, 0);
				var labelDell = new Label
				{
					Text = "\uf014",
					TextColor = (Color)Color.FromHex("#045772"),
					HorizontalTextAlignment = TextAlignment.End,
					FontFamily = AppSetting.Get.MyFont.FontAwesome,
					FontSize = 22,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				var tapGestureDell = new TapGestureRecognizer();
				// Deleting happens only after the Yes answer. The server call comes first, and the
				// local row is changed only when the reply reports success.
				tapGestureDell.Tapped += async (s, e) => {
					if (await DisplayAlert("Внимание!", "Вы уверены что хотите удалить этот файл?", "Да", "Нет"))
					{
						string token = AppSetting.Get.currentUser.Login.Token;
						string userId = AppSetting.Get.currentUser.Id.ToString();
						int fileId = file.Id;
						var response = await DataSender.GetApiData((Environment.GetEnvironmentVariable("SCHOOL_DIARY_SERVICE_URL") ?? "https://api.diary-service.example/api/") + "user.files.delete/?token=" + token + "&fileId=" + fileId);
						// Any status other than "success" leaves the local table untouched and
						// only shows the error toast.
						if (JsonConvert.DeserializeObject<DelResponse>(response.Action.Response).Status == "success")
						{
							// The row is removed locally by id before the table is fetched again,
							// so the rebuilt stack drops it even if the fetch brings nothing back.
							await AppSetting.Get.dbClassAsync.DeleteAsync<UserFiles>(fileId);
							await AppSetting.Get.UpdateTable(new UserFiles(), new Dictionary<string, string> { { "token", token }, { "userId", userId } });
							string prevLessonId4 = (stackMyFiles.Children[1] as Label).Text;
							PrepFilesStack(prevLessonId4);
							DependencyService.Get<IToastMessage>().LongAlert("Файл удален");
						}
						else
						{
							DependencyService.Get<IToastMessage>().LongAlert("При удалении файла произошла ошибка");
						}
						// InitPage runs after every confirmed delete attempt, whether it succeeded
						// or failed.
						InitPage();
					}
					return;
				};
				labelDell.GestureRecognizers.Add(tapGestureDell);
				grid.Children.Add(labelDell, 2, 0);
				myFiles.Children.Add(grid);
			}
			return myFiles;
		}

		/// <summary>
		/// Builds a read-only list of the active TeacherFiles rows for lesson pId. Each row is an
		/// icon with the file name, and it has no delete control.
		/// </summary>
		StackLayout addTeacherFiles()
		{
			StackLayout teacherFiles = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			teacherFiles.IsVisible = true;
			var leson = AppSetting.Get.dbClass.Table<TeacherFiles>().Where(x => x.Active == true && x.LessonId == pId).ToList();
			foreach (var file in leson)
			{
				string filename = file.Title + file.Type;
				var stackFile = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children = {
						new Image
						{
							Source = "file_40px",
							Margin = new Thickness(0, 5, 0, 0),
							HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.Center
						},
						new Label
						{
							Text = filename,
							TextColor = (Color)Color.FromHex("#045772"),
							HorizontalTextAlignment = TextAlignment.Start,
							FontSize = 14,
							VerticalOptions = LayoutOptions.Center,
							Margin = new Thickness(0, 2, 0, 0),
							TextDecorations = TextDecorations.Underline,
						}
					}
				};
				var tapGesture = new TapGestureRecognizer();
				// The gesture is on the whole horizontal row, so a tap on either the icon or the
				// name starts the download.
				tapGesture.Tapped += async (s, e) =>
				{
					int fileId = file.Id;
					// The lesson id is looked up again by file id among active rows; if the file
					// is no longer active, the tap does nothing.
					var teacherFile = AppSetting.Get.dbClass.Table<TeacherFiles>().Where(x => x.Active == true && x.Id == fileId).FirstOrDefault();
					if (teacherFile == null) return;
					int lessonIdb = teacherFile.LessonId;
					int instituteId = AppSetting.Get.currentUser.Department.InstituteId;
					string type = file.Type;
					string title = file.Title;
					string token = AppSetting.Get.currentUser.Login.Token;
					int departmentId = AppSetting.Get.currentUser.Department.Id;
					// Teacher files use the "lessonhomework/" path, and the query takes the lesson
					// id from the database row rather than from the page's stack.
					string urlOpenFile = (Environment.GetEnvironmentVariable("SCHOOL_FILES_URL") ?? "https://files.diary-service.example/api/m/") + "lessonhomework/"
						+ "?LessonId=" + $"{lessonIdb}"
						+ "&Id=" + $"{fileId}"
						+ "&InstituteId=" + $"{instituteId}"
						+ "&Type=" + $"{type}"
						+ "&Title=" + $"{title}"
						+ "&Token=" + $"{token}"
						+ "&DepartmentId=" + $"{departmentId}";
					await DownloadFile(file.Title + file.Type, urlOpenFile);
					return;
				};
				stackFile.GestureRecognizers.Add(tapGesture);
				teacherFiles.Children.Add(stackFile);
			}
			return teacherFiles;
		}

		/// <summary>
		/// Shows a save popup that starts in the download manager's root path, then arranges for
		/// the platform download manager to fetch downloadUrl once the popup sends its message.
		/// </summary>
		async Task DownloadFile(string filename, string downloadUrl)
		{
			string root = DependencyService.Get<IDownloadManager>().GetAbsolutePath();
			string newFileName = string.Empty;
			string newFolderPath = string.Empty;
			FileSavePopUp pop = new FileSavePopUp(filename, root);
			await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Application.Current.MainPage.Navigation, pop);

			// The closed handler stores the name chosen in the popup. The message handler reads
			// newFileName only when the message arrives, so the download uses whatever name the
			// popup reported before sending it, or an empty string if it reported none.
			pop.OnDialogClosed += (s, arg) =>
			{
				newFileName = arg.NewFileName;
				newFolderPath = arg.NewFolderPath;
			};
			try
			{
				// Subscribes per download and unsubscribes on the first message, so each popup
				// triggers at most one download; a popup closed without a download leaves no
				// subscription behind.
				MessagingCenter.Unsubscribe<FileSavePopUp>(this, "DownloadPopUpData");
				MessagingCenter.Subscribe<FileSavePopUp>(this, "DownloadPopUpData", value =>
				{
					DependencyService.Get<IDownloadManager>().GetDownloadManager(filename, newFileName, downloadUrl);
					MessagingCenter.Unsubscribe<FileSavePopUp>(this, "DownloadPopUpData");
				});
			}
			catch { }
		}
		/// <summary>
		/// Wraps FilePicker.PickAsync so that callers always get a pair back and never an
		/// exception.
		/// </summary>
		async Task<(string filePath, string fileName)> ChooseFile()
		{
			try
			{
				string fileName = "";
				string filePath = "";
				var result = await FilePicker.PickAsync();
				if (result != null)
				{
					fileName = result.FileName;
					filePath = result.FullPath;
				}
				// A cancelled pick returns ("", ""), which the upload flow treats as nothing
				// chosen.
				return (filePath, fileName);
			}
			catch { return ("", ""); }
		}
		/// <summary>
		/// Each weekday tap passes its day index to ChangeDayIndicator, from 1 for Monday through 7
		/// for Sunday.
		/// </summary>
		private void Monday_Tapped(object sender, EventArgs e) =>ChangeDayIndicator(1);
		private void Tuesday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(2);
		private void Wednesday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(3);
		private void Thursday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(4);
		private void Friday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(5);
		private void Saturday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(6);
		private void Sunday_Tapped(object sender, EventArgs e) => ChangeDayIndicator(7);
		/// <summary>
		/// Opens a week chooser that covers the study periods. Other platforms use the date-picker
		/// popup, and UWP uses an action sheet listing one entry for each week.
		/// </summary>
		private async void Calendar_Tapped(object sender, EventArgs e)
		{
			Handle_Tapped(null, null);
			trigger = true;
			// With no periods at all, the alert is shown and nothing else happens.
			Period[] Period = await AppSetting.Get.GetPeriod();
			if (Period.Length == 0)
			{
				await DisplayAlert("Ошибка", "Нет данных по учебным периодам", "ок");
				return;
			}
			// A current period is required; if there is none, the user is told that today falls
			// outside every period.
			Period per = await AppSetting.Get.GetCurrentPeriod();
			if (per != null && Period.Count() > 0)
			{
				Period p = per;
				// The start is moved to the Monday of the earliest period's week. A Wednesday
				// start (DayOfWeek 3) goes back 2 days, while a Sunday start (DayOfWeek 0) moves
				// forward 1 day to the next Monday. The end becomes the latest period end.
				p.StartDate = (Period.Min(x => x.StartDate)).AddDays(-1 * (int)(Period.Min(x => x.StartDate)).DayOfWeek + 1).Date;
				per.EndDate = Period.Max(x => x.EndDate);
			}
			else
			{
				if(Period.Count() > 0)
				{
					await DisplayAlert("Ошибка", "Текущая дата не входит не в один период", "ок");
				}
				else
				{
					await DisplayAlert("Ошибка", "Нет данных по учебным периодам", "ок");
				}
				return;
			}
			if (Device.RuntimePlatform != "UWP")
			{
				try
				{
					// Before the popup opens, the selected date is moved within its week so that
					// its day index matches the current tab indexTab.
					int diff = indexTab - PopUpDatePicker.Get.GetStartEndWeekIndx(AppSetting.selDatePicker.Date).Item4;
					AppSetting.selDatePicker = AppSetting.selDatePicker.AddDays(diff);
					await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopUpDatePicker(), true);
					MessagingCenter.Subscribe<DatePicker>(this, "PopUpData", value =>
					{
						var newDate = PopUpDatePicker.Get.GetStartEndWeekIndx(value.Date);
						var existingDatesStandart = PopUpDatePicker.Get.GetStartEndWeekIndx(newDate.Item3.Date);
						// A date outside the week computed for it resets the page to the stored
						// selected date once. After that, trigger stays false until the next
						// calendar tap sets it again.
						if (value.Date < existingDatesStandart.Item1.Date || value.Date > existingDatesStandart.Item2.Date)
						{
							if (trigger)
							{
								SetDate(AppSetting.selDatePicker.Date);
								trigger = false;
							}
						}
						ChangeDayIndicator(newDate.Item4);
					});
				}
				catch (Exception) { }
			}
			else
			{
				// Weeks run from the adjusted start in steps of 7 days while the start stays
				// before the period end, and each label maps to that week's first day.
				DateTimeDictonary = new Dictionary<string, DateTime>();
				for (DateTime dt = per.StartDate; dt < per.EndDate; dt = dt.AddDays(7))
				{
					// A label shows the first and last day, and it repeats the month only when the
					// week spans two months, for example "28 <month> - 03 <next month>".
					string dtstr = dt.AddDays(6).ToString("dd MMM", CultureInfo.GetCultureInfo("ru-RU"));
					if (dt.Date.Month != dt.AddDays(6).Date.Month)
					{
						dtstr = dt.ToString("dd MMM - ", CultureInfo.GetCultureInfo("ru-RU")) + dtstr;
					}
					else
					{
						dtstr = dt.ToString("dd - ") + dtstr;
					}
					// The week that contains the current time is marked with the "(Текущая)"
					// suffix, and that text is part of its dictionary key.
					if (DateTime.Now>=dt && DateTime.Now <= dt.AddDays(6))
					{
						DateTimeDictonary.Add(dtstr + " (Текущая)", dt);
						
					}
					else
					{
						DateTimeDictonary.Add(dtstr, dt);
					}
				}
				var action = await DisplayActionSheet("Выберите неделю:", "Отмена", null, DateTimeDictonary.Keys.ToArray());
				if (action != null && action != "Отмена")
				{
					await SetDate(DateTimeDictonary[action]);
				}
			}
			return;
		}
		/// <summary>
		/// Moves back one week while the selected date is on or after the first period's start, so
		/// a date equal to that start can still step 7 days before it.
		/// </summary>
		private async void WeekBack_Tapped(object sender, EventArgs e)
		{
			Handle_Tapped(null, null);
			Period[] period = await AppSetting.Get.GetPeriod();
			if(period.Count()>0)
			{
				DateTime dt = period[0].StartDate.Date;
				if (AppSetting.selDatePicker.Date >= dt)
				{
					await SetDate(AppSetting.selDatePicker.Date.AddDays(-7));
				}
			}
		}
		/// <summary>
		/// Moves forward one week while the selected date is on or before the last period's end, so
		/// the last step can land up to 7 days past it.
		/// </summary>
		private async void WeekForth_Tapped(object sender, EventArgs e)
		{
			Handle_Tapped(null, null);
			Period[] period = await AppSetting.Get.GetPeriod();
			if (period.Count() > 0)
			{
				DateTime dt = period[period.Count()-1].EndDate.Date;
				if (AppSetting.selDatePicker.Date <= dt)
				{
					await SetDate(AppSetting.selDatePicker.Date.AddDays(7));
				}
			}
		}
	}
}
