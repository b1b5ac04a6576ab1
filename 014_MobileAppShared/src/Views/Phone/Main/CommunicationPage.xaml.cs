using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Main;
using DrameLix.MVVM;

namespace MobileApp.Shared.Views.Phone.Main;

/// <summary>
/// Communication page for displaying offices, appointments, and communicational information
/// </summary>
public partial class CommunicationPage : BaseContentPage
{
    #region Region :: ViewModel Data Binding

    /// <summary>
    /// Bind :: DocumentsCount -> ViewModel (binding is inside Base) ->
    /// Reason: <see cref="DocumentManager"/> might be null and without an instance to bind to - bindings will not bind at all !!!!
    /// </summary>
    private partial void OnDocumentsCountBinding() => propertyBinder.BindProperty(getControl: static () => ViewModel?.DocumentManager,
                                                                                 getProperty: static b => b?.DocumentsCount ?? default,
                                                                                 setProperty: static (b, c) => b!.DocumentsCount = c,
                                                                                 path: nameof(CommunicationViewModel.DocumentManager.DocumentsCount));

    /// <summary>
    /// Bind :: IsCountingDocuments -> ViewModel (binding is inside Base) ->
    /// Reason: <see cref="DocumentManager"/> might be null and without an instance to bind to - bindings will not bind at all !!!!
    /// </summary>
    private partial void OnIsCountingDocumentsBinding() => propertyBinder.BindProperty(getControl: static () => ViewModel?.DocumentManager,
                                                                                       getProperty: static b => b?.IsCountingDocuments ?? default,
                                                                                       setProperty: static (b, c) => b!.IsCountingDocuments = c,
                                                                                       path: nameof(CommunicationViewModel.DocumentManager.IsCountingDocuments));

    /// <summary>
    /// Bind :: ViewMyOfficesCommand -> ViewModel (binding is inside Base)
    /// </summary>
    private partial void OnViewMyOfficesCommandBinding() => propertyBinder.BindProperty(getControl: static () => ViewModel,
                                                                                       getProperty: static b => b?.ViewMyOfficesCommand,
                                                                                       path: nameof(CommunicationViewModel.ViewMyOfficesCommand));

    /// <summary>
    /// Bind :: ViewAppointmentsCommand -> ViewModel (binding is inside Base)
    /// </summary>
    private partial void OnViewAppointmentsCommandBinding() => propertyBinder.BindProperty(getControl: static () => ViewModel,
                                                                                           getProperty: static b => b?.ViewAppointmentsCommand,
                                                                                           path: nameof(CommunicationViewModel.ViewAppointmentsCommand));

    /// <summary>
    /// Bind :: ViewFaqCommand -> ViewModel (binding is inside Base)
    /// </summary>
    private partial void OnViewFaqCommandBinding() => propertyBinder.BindProperty(getControl: static () => ViewModel,
                                                                                  getProperty: static b => b?.ViewFaqCommand,
                                                                                  path: nameof(CommunicationViewModel.ViewFaqCommand));

    #endregion
}
