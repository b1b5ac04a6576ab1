using MobileApp.Dictionaries;
using MobileApp.Enums;
using MobileApp.Extensions;
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.Resources;
using MobileApp.View.PanelInfo;
using MobileApp.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.ViewModel
{
    /// <summary>
    /// Детализация заявки
    /// </summary>
    public class RequestDetailsViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Each flag controls whether one section of the details form is in edit mode;
        /// SaveRequestAsync clears all but the work-date flag, which is set from the loaded start
        /// time instead.
        /// </summary>
        private bool _isPerformerEditable;
        private bool _isProblemsEditable;
        private bool _isWorkDoneEditable;
        private bool _isAdditionalEditable;
        private bool _isWorkDateTimeEditable;
        private bool _isWorkNoteEditable;

        /// <summary>
        /// Starts as an empty Request so that bindings have an object to read before
        /// LoadRequestDataAsync replaces it; the Request property has no setter, so only that
        /// method swaps it.
        /// </summary>
        private Request _request = new Request();
        private ObservableCollection<RequestTemplate> _requestProblemTemplates = new ObservableCollection<RequestTemplate>();
        private ObservableCollection<RequestTemplate> _requestWorkDoneTemplates = new ObservableCollection<RequestTemplate>();
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор
        /// </summary>
        public RequestDetailsViewModel()
        {
            //Обработчик при получении сообщения от страницы с данными по состояниям
            MessagingCenter.Subscribe<RequestPopupWorkTime>(this, "RequestDetailsPopUpData", (value) =>
            {
                // The popup reports which field it edited by name; only "StartTime" and "EndTime"
                // are acted on, and any other name only refreshes the bindings.
                if (value.FiledName == "StartTime")
                    this.StartTime = value.Time;
                if (value.FiledName == "EndTime")
                    this.EndTime = value.Time;

                // The StartTime and EndTime setters already raise their own change events, but
                // EndTime may have been moved by StartTime, so every dependent binding is
                // refreshed.
                UpdateProps();
            });
        }
        #endregion

        #region Binding Props
        /// <summary>
        /// Детализация заявки
        /// </summary>
        public Request Request
        {
            get { return _request; }
        }

        /// <summary>
        /// Список исполнителей
        /// </summary>
        public ObservableCollection<string> Performers
        {
            get
            {
                return DictionariesRepo.getInstance().Performers;
            }
        }

        /// <summary>
        /// Проблемы по заявке
        /// </summary>
        public string Problem
        {
            get
            {
                //проверка на пустое значение
                if (string.IsNullOrEmpty(Request.Problem))
                    return string.Empty;

                // The server stores items joined by ";" (see SaveRequestAsync); for display each
                // item goes on its own line, e.g. "a;b" becomes two lines.
                return Request.Problem.Replace(";", System.Environment.NewLine);
            }
        }

        /// <summary>
        /// Высота элемента <see cref="RequestProblemTemplates"/>
        /// </summary>
        public int ProblemsHeightRequest
        {
            get
            {
                // Fixed height of 45 per row, because the list does not size itself; 3 templates
                // give 135, and an empty list collapses to 0.
                return (RequestProblemTemplates.Count * 45);
            }
        }

        /// <summary>
        /// Высота элемента <see cref="RequestWorkDoneTemplates"/>
        /// </summary>
        public int RequestWorkDoneHeightRequest
        {
            get
            {
                return (RequestWorkDoneTemplates.Count * 45);
            }
        }

        /// <summary>
        /// Что сделано по заявке
        /// </summary>
        public string WorkDescription
        {
            get
            {
                //проверка на пустое значение
                if (string.IsNullOrEmpty(Request.WorkDescription))
                    return string.Empty;

                // Same ";" to new-line conversion as Problem, applied to the work-done text.
                return Request.WorkDescription.Replace(";", System.Environment.NewLine);
            }
        }

        /// <summary>
        /// Следующее состояние заявки - название кнопки
        /// </summary>
        public string RequestStateBtnText
        {
            get
            {
                return _request.GetNextStateText();
            }
        }

        /// <summary>
        /// Следующее состояние заявки - цвет фона кнопки
        /// </summary>
        public string RequestStateBtnBgColor
        {
            get
            {
                return _request.GetNextStateColor();
            }
        }

        /// <summary>
        /// Следующее состояние заявки - цвет текста кнопки
        /// </summary>
        public string RequestStateBtnTextColor
        {
            get
            {
                return _request.GetNextStateTextColor();
            }
        }

        #region Create/Work TimeSpans
        /// <summary>
        /// Время создания (Начало)
        /// </summary>
        public TimeSpan TimeFrom
        {
            get
            {
                // With no value stored, the picker shows midnight rather than failing on a null.
                return (Request.TimeFrom != null ? Request.TimeFrom.Value.TimeOfDay : TimeSpan.Zero);
            }

            set
            {
                // The picked time of day is put on the request's own date, falling back to today
                // when the request has no date.
                var now = Request.RequestDate == null ? DateTime.Now.Date.Add(value) : Request.RequestDate.Value.Date.Add(value);
                // A start later than the end drags the end forward to match, so the range is never
                // inverted; a null TimeTill compares as false and stays null.
                if (now > Request.TimeTill)
                {
                    Request.TimeTill = now;
                    OnPropertyChanged("TimeTill");
                }

                Request.TimeFrom = now;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Время создания (Конец)
        /// </summary>
        public TimeSpan TimeTill
        {
            get
            {
                return (Request.TimeTill != null ? Request.TimeTill.Value.TimeOfDay : TimeSpan.Zero);
            }

            set
            {
                // Unlike TimeFrom, a bad end is refused rather than adjusted: an end before the
                // start is rejected with an alert and the stored value is left as it was.
                var complete = Request.RequestDate == null ? DateTime.Now.Date.Add(value) : Request.RequestDate.Value.Date.Add(value);
                if (complete < Request.TimeFrom)
                    Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.EndTimeLessStartTimeErr, "OK");
                else
                    Request.TimeTill = complete;

                // Raised even when the value was rejected, so the picker snaps back to the stored
                // time.
                RaisePropertyChanged();
            }
        }
        #endregion
        #region Work Start/End TimeSpans
        /// <summary>
        /// Дата выполнения
        /// </summary>
        public DateTime WorkDate
        {
            get
            {
                // An unset or minimum work date is shown as the request's input time, so the
                // picker always has a real date.
                return (Request.WorkDate == null || Request.WorkDate == DateTimeHelper.MinDateTime) ?
                    Request.InputTime : Request.WorkDate.Value;
            }

            set
            {
                Request.WorkDate = value;

                // Only the date part of the new work date is kept, and the stored start and end
                // times are moved onto it with their time of day unchanged, e.g. 10:30 on the old
                // day becomes 10:30 on the new day.
                var d = new DateTime(Request.WorkDate.Value.Year, Request.WorkDate.Value.Month, Request.WorkDate.Value.Day);
                if (Request.StartTime != null)
                    Request.StartTime = d.Add(Request.StartTime.Value.TimeOfDay);

                if (Request.EndTime != null)
                    Request.EndTime = d.Add(Request.EndTime.Value.TimeOfDay);
            }
        }

        /// <summary>
        /// Время выполнения (Начало)
        /// </summary>
        public TimeSpan StartTime
        {
            get
            {
                return (Request.StartTime != null ? Request.StartTime.Value.TimeOfDay : TimeSpan.Zero);
            }

            set
            {
                // Same date fallback as WorkDate's getter, except that a minimum WorkDate is used
                // as it is.
                var now = Request.WorkDate == null ? Request.InputTime.Date.Add(value) : Request.WorkDate.Value.Date.Add(value);
                // A start later than the end moves the end forward with it; with no end stored the
                // comparison is false and the end stays unset.
                if (now > Request.EndTime)
                {
                    Request.EndTime = now;
                    OnPropertyChanged("EndTime");
                }

                Request.StartTime = now;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Время выполнения (Конец)
        /// </summary>
        public TimeSpan EndTime
        {
            get
            {
                return (Request.EndTime != null ? Request.EndTime.Value.TimeOfDay : TimeSpan.Zero);
            }

            set
            {
                var complete = Request.WorkDate == null ? Request.InputTime.Date.Add(value) : Request.WorkDate.Value.Date.Add(value);
                // An end before the start is refused with an alert instead of being clamped, and
                // the property event still resets the picker.
                if (complete < Request.StartTime)
                    Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.EndTimeLessStartTimeErr, "OK");
                else
                    Request.EndTime = complete;

                RaisePropertyChanged();
            }
        }
        #endregion
        #endregion

        #region Binding Commands
        /// <summary>
        /// Обработчик команды при обновлении данных по заявке
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The spinner stays on across both loads; the templates are loaded second
                    // because they use the RequestId of the freshly loaded request.
                    IsRefreshing = true;
                    await LoadRequestDataAsync(_request.RequestId);
                    await LoadRequestTemplatesAsync();
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании исполнителя
        /// </summary>
        public ICommand EditPerformerCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowPerformerEditable = true;
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании проблем
        /// </summary>
        public ICommand EditProblemCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowProblemsEditable = true;
                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды для добавления нового пункта проблем
        /// </summary>
        public ICommand AddProblemCommand
        {
            get
            {
                return new Command(() =>
                {
                    // A new row is empty, and its TemplateId decides whether it is sent on save
                    // and whether it counts as filled when finishing.
                    _requestProblemTemplates.Add(new RequestTemplate());
                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды для удаления пункта проблем
        /// </summary>
        public ICommand RemoveProblemCommand
        {
            get
            {
                return new Command<RequestTemplate>((template) =>
                {
                    // The list is replaced by a new collection instead of being edited in place.
                    // The removal only shows once the save's UpdateProps raises
                    // RequestProblemTemplates.
                    var templates = _requestProblemTemplates.ToList();
                    templates.Remove(template);
                    _requestProblemTemplates = templates.ToObservableCollection();

                    // Removing an item saves at once on a worker thread; SaveRequestAsync marshals
                    // its UI work back itself.
                    Task.Run(async () =>
                    {
                        await SaveRequestAsync();
                    });
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Заметок"
        /// </summary>
        public ICommand EditAdditionalCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowAdditionalEditable = true;
                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды для добавления нового пункта выполненных работ
        /// </summary>
        public ICommand AddWorkDoneCommand
        {
            get
            {
                return new Command(() =>
                {
                    _requestWorkDoneTemplates.Add(new RequestTemplate());
                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды для удаления пункта выполненных работ
        /// </summary>
        public ICommand RemoveWorkDoneCommand
        {
            get
            {
                return new Command<RequestTemplate>((template) =>
                {
                    // Same replace-then-save flow as RemoveProblemCommand, for the work-done list.
                    var templates = _requestWorkDoneTemplates.ToList();
                    templates.Remove(template);
                    _requestWorkDoneTemplates = templates.ToObservableCollection();

                    Task.Run(async () =>
                    {
                        await SaveRequestAsync();
                    });
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Что сделано"
        /// </summary>
        public ICommand EditWorkDescrCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowWorkDoneEditable = true;
                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Время работ"
        /// </summary>
        public ICommand EditWorkDateTimeCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowWorkDateTimeEditable = true;

                    //если не заполнены данные, то автоматически выставляет время поступления заявки
                    if (Request.WorkDate == null || Request.WorkDate == DateTimeHelper.MinDateTime)
                    {
                        Request.WorkDate = Request.InputTime;
                        _request.StartTime = Request.InputTime.Date;
                        _request.EndTime = Request.InputTime.Date;
                    }

                    UpdateProps();
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Время выполнения - начало"
        /// </summary>
        public ICommand EditStartTimeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The popup sends its choice back through the "RequestDetailsPopUpData"
                    // message handled in the constructor, tagged with "StartTime".
                    await PopupNavigation.Instance.PushAsync(new PanelEventsPopupView(Request.PanelId, "StartTime"));
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Время выполнения - окончание"
        /// </summary>
        public ICommand EditEndTimeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new PanelEventsPopupView(Request.PanelId, "EndTime"));
                });
            }
        }

        /// <summary>
        /// Обработчик команды при редактировании "Отметка"
        /// </summary>
        public ICommand EditWorkNotesCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowWorkNoteEditable = true;
                });
            }
        }

        /// <summary>
        /// Обработчик команды при смене состояния заявки
        /// </summary>
        public ICommand RequestChangeStateCommand
        {
            get
            {
                return new Command(() =>
                {
                    //определяем следующее состояние
                    var nState = _request.GetNextState();

                    //если состояние завершение работ, то проверка пункта "Что было сделано"
                    if (nState == States.Finish)
                    {
                        //проверка что заполнен пункт "Что сделано"
                        if (!_requestWorkDoneTemplates.Any(t => t.TemplateId > 0))
                        {
                            Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.FillWhatIsDone, "OK");
                            return;
                        }

                        //проверка что выставлено время работ
                        if (_request.StartTime == null || (_request.StartTime.HasValue && _request.StartTime.Value == DateTimeHelper.MinDateTime) || _request.EndTime == null || (_request.StartTime.HasValue && _request.EndTime.Value == DateTimeHelper.MinDateTime))
                        {
                            Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.FillWorkDateTime, "OK");
                            return;
                        }
                    }

                    // Save, state change and reload must run in this order so that the state is
                    // changed on the saved data, and only when the save succeeded. The ContinueWith
                    // lambdas are async, so the state change is unwrapped: the reload waits until
                    // it has finished.
                    Task.Run(async () => //текущая заявка уже обновлена через биндинг, поэтому сохраняем заявку на сервере
                    {
                        return await SaveRequestAsync();
                    }).ContinueWith(async (prevTask) =>
                    {
                        if (prevTask.Result)
                            await UpdateRequestStateAsync(nState); //обновляем состояние заявки на сервере
                    }).Unwrap().ContinueWith(async (prevTask) =>
                    {
                        await LoadRequestDataAsync(_request.RequestId); //обновляем информацию по заявке из бд
                    });
                });
            }
        }

        /// <summary>
        /// Обработчик команды при сохранении заявки
        /// </summary>
        public ICommand SaveRequestCommand
        {
            get
            {
                return new Command(() =>
                {
                    Task.Run(async () =>
                    {
                        await SaveRequestAsync();
                    });
                });
            }
        }
        #endregion

        #region Props
        /// <summary>
        /// Состояние редактируемости исполнителя
        /// </summary>
        public bool IsShowPerformerEditable
        {
            get
            {
                return _isPerformerEditable;
            }

            set
            {
                _isPerformerEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состояние редактируемости проблем
        /// </summary>
        public bool IsShowProblemsEditable
        {
            get
            {
                return _isProblemsEditable;
            }

            set
            {
                _isProblemsEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состояние редактируемости "Заметок"
        /// </summary>
        public bool IsShowAdditionalEditable
        {
            get
            {
                return _isAdditionalEditable;
            }

            set
            {
                _isAdditionalEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состояние редактируемости "Что сделанно"
        /// </summary>
        public bool IsShowWorkDoneEditable
        {
            get
            {
                return _isWorkDoneEditable;
            }

            set
            {
                _isWorkDoneEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состояние редактируемости "Дата работ"
        /// </summary>
        public bool IsShowWorkDateTimeEditable
        {
            get
            {
                return _isWorkDateTimeEditable;
            }

            set
            {
                _isWorkDateTimeEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состояние редактируемости "Отметка"
        /// </summary>
        public bool IsShowWorkNoteEditable
        {
            get
            {
                return _isWorkNoteEditable;
            }

            set
            {
                _isWorkNoteEditable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Список проблем по заявке
        /// </summary>
        public ObservableCollection<RequestTemplate> RequestProblemTemplates
        {
            get
            {
                return _requestProblemTemplates;
            }

            set
            {
                _requestProblemTemplates = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Список пунктов с выполненными работами по заявке
        /// </summary>
        public ObservableCollection<RequestTemplate> RequestWorkDoneTemplates
        {
            get
            {
                return _requestWorkDoneTemplates;
            }

            set
            {
                _requestWorkDoneTemplates = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Показать/Скрыть в компоненте панели "Следующее состояние заявки"
        /// </summary>
        public bool IsShowChangeStateBtn
        {
            get
            {
                // The button is shown only for StateId 0 or 1; every other state hides it.
                return _request.StateId == 0 || _request.StateId == 1;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Метод обновления данных по заявке
        /// </summary>
        /// <param name="requestId">код заявки</param>
        /// <returns></returns>
        public async Task LoadRequestDataAsync(long requestId)
        {
            // This replaces the whole request object, so any unsaved edits bound to the old one
            // are dropped.
            _request = await APIHelper.GetRequestDetailsAsync(requestId);
            Device.BeginInvokeOnMainThread(() =>
            {
                UpdateProps();

                // The work-time section opens already in edit mode when a real start time was
                // loaded, so it shows when work times are filled.
                IsShowWorkDateTimeEditable = _request.StartTime != null && _request.StartTime.Value != DateTimeHelper.MinDateTime;
            });
        }

        /// <summary>
        /// Метод загрузки пунктов проблем и выполненных работ по заявке
        /// </summary>
        /// <returns></returns>
        public async Task LoadRequestTemplatesAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UIHelper.ShowLoader();
            });

            // Template types 1 (problems) and 2 (work done) are loaded one after the other; the
            // new collections only reach the view through UpdateProps.
            _requestProblemTemplates = await APIHelper.GetRequestTemplates(_request.RequestId, 1);
            _requestWorkDoneTemplates = await APIHelper.GetRequestTemplates(_request.RequestId, 2);
            Device.BeginInvokeOnMainThread(() =>
            {
                UIHelper.HideLoader();

                UpdateProps();
            });
        }

        /// <summary>
        /// Метод обновления состояния заявки
        /// </summary>
        /// <param name="nextState">Следующее состояние</param>
        private async Task UpdateRequestStateAsync(States nextState)
        {
            var result = await APIHelper.UpdateRequestState(_request.RequestId, nextState);
            Device.BeginInvokeOnMainThread(() =>
            {
                UIHelper.HideLoader();

                if (!result)
                    Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.FailedUpdateRequestState, "OK");
            });
        }

        /// <summary>
        /// Метод сохранения заявки
        /// </summary>
        /// <returns>true when the request and its templates were saved</returns>
        private async Task<bool> SaveRequestAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UIHelper.ShowLoader();
            });

            // Templates are saved only when the request itself saved; if either call fails the
            // same error alert is shown.
            var result = await APIHelper.UpdateRequest(_request);
            if (result)
            {
                // Rows with a TemplateId of 0 or more from both lists go to the server together in
                // one call, also when none is left, so that removed rows are removed there too.
                var addTemplates = new List<RequestTemplate>();

                addTemplates.AddRange(_requestProblemTemplates.Where(t => t.TemplateId >= 0));
                addTemplates.AddRange(_requestWorkDoneTemplates.Where(t => t.TemplateId >= 0));

                result = await APIHelper.SetRequestTemplates(_request.RequestId, addTemplates.ToObservableCollection());
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                UIHelper.HideLoader();

                if (!result)
                    Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.SaveRequestError, "OK");

                // Saving closes every edit section except the work date and time section.
                IsShowPerformerEditable = false;
                IsShowProblemsEditable = false;
                IsShowAdditionalEditable = false;
                IsShowWorkNoteEditable = false;
                IsShowWorkDoneEditable = false;

                // The display strings are rebuilt from the templates in the client, joined by ";"
                // to match the split in Problem and WorkDescription.
                _request.Problem = string.Join(";", _requestProblemTemplates.Select(p => p.ToProblemString()));
                _request.WorkDescription = string.Join(";", _requestWorkDoneTemplates.Select(p => p.ToProblemString()));

                UpdateProps();
            });

            return result;
        }

        /// <summary>
        /// Метод обновления свойств в форме, принудительно вызывает обновление привязанных к ним данных
        /// </summary>
        private void UpdateProps()
        {
            // Bindings go by property name, so renaming a property means renaming its string here
            // as well.
            OnPropertyChanged("Request");
            OnPropertyChanged("TimeFrom");
            OnPropertyChanged("TimeTill");

            OnPropertyChanged("WorkDate");
            OnPropertyChanged("StartTime");
            OnPropertyChanged("EndTime");

            OnPropertyChanged("IsShowChangeStateBtn");
            OnPropertyChanged("RequestStateBtnText");
            OnPropertyChanged("RequestStateBtnBgColor");
            OnPropertyChanged("RequestStateBtnTextColor");

            OnPropertyChanged("Problem");
            OnPropertyChanged("WorkDescription");

            OnPropertyChanged("ProblemsHeightRequest");
            OnPropertyChanged("RequestProblemTemplates");

            OnPropertyChanged("RequestWorkDoneHeightRequest");
            OnPropertyChanged("RequestWorkDoneTemplates");
        }
        #endregion
    }
}
