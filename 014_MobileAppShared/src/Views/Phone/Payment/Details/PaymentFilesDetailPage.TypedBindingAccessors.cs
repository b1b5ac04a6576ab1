/*
 * Provides the PaymentFilesDetailPage with static, strongly typed accessors that read and write
 * values on a PaymentFilesDetailViewModel along fixed property paths. The paths cover the view
 * model's commands, IsDeleting, StatusDescription and PaymentFileSubsets, fields of its
 * PaymentFile, and fields of the item selected in its PaymentFileManager. Most getters walk their
 * path with one null check per step and return a (value, bool) pair. The bool is false as soon as
 * any link is null and true once the last property was actually read. Each setter walks the same
 * path and assigns only when every link exists; otherwise it does nothing. The object-returning
 * methods hand back the root view model or one intermediate object of a path, do no null checks of
 * their own, and share no state with the rest, so all methods can be called in any order.
 */
namespace MobileApp.Shared.Views.Phone.Payment.Details{
    using Microsoft.Maui.Controls.Xaml;
    using System;

    public partial class PaymentFilesDetailPage : global::MobileApp.Shared.Views.Phone.BaseContentPage {
        
        /// <summary>
        /// Reads GoToPaymentFileDetailInfoCommand. A null view model gives (null, false). A view
        /// model whose command property is null gives (null, true), so a caller must use the flag,
        /// not the command, to tell "no source" from "no command".
        /// </summary>
        private static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand, bool> hjz(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC1 = b;
			if ((cC1 != null)) {
				// The explicit cast means the property's run-time value must be an
				// IAsyncRelayCommand or null. Anything else throws InvalidCastException instead of
				// falling through to the false result.
				return new global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand, bool>(((global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)cC1.GoToPaymentFileDetailInfoCommand), true);
			}
			// default for an interface type is null, so the unresolved case always pairs a null
			// command with false.
			return global::System.ValueTuple.Create<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand, bool>(default(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand), false);
		}
        
        /// <summary>
        /// Returns its argument unchanged, typed as object, as the root step of the command path.
        /// It touches no member, so a null view model simply comes back as null without throwing.
        /// </summary>
        private static object hka(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Reads IsDeleting. Because default(bool) is false, the value alone cannot show whether
        /// the source existed. A null view model gives (false, false), while a view model that is
        /// not deleting gives (false, true).
        /// </summary>
        private static global::System.ValueTuple<bool, bool> hkb(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC2 = b;
			if ((cC2 != null)) {
				// The cast to bool is on a property already typed as bool, so this branch cannot
				// fail once the view model is non-null.
				return new global::System.ValueTuple<bool, bool>(((bool)cC2.IsDeleting), true);
			}
			return global::System.ValueTuple.Create<bool, bool>(default(bool), false);
		}
        
        /// <summary>
        /// Writes IsDeleting. When the view model is null the call is a silent no-op, with no
        /// exception and no flag telling the caller the write was skipped.
        /// </summary>
        private static void hkc(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, bool c) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC3 = b;
			if ((cC3 != null)) {
				((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC3).IsDeleting = ((bool)c);
			}
		}
        
        /// <summary>
        /// Root step for the IsDeleting path: the same identity cast as the other root methods,
        /// never throwing and passing null through.
        /// </summary>
        private static object hkd(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Reads PaymentFile.Validations in two steps. A null view model or a null PaymentFile
        /// gives (null, false). A PaymentFile whose Validations is null gives (null, true), because
        /// the flag reports that the path resolved, not that the list exists.
        /// </summary>
        private static global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool> hke(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC4 = b;
                if ((cC4 != null)) {
                    {
                        // The view model is held again as object and null-checked. cC4 already
                        // passed its check, so this test always succeeds, and the guard that
                        // matters next is the PaymentFile check.
                        object cC5 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC4);
                        if ((cC5 != null)) {
                            {
                                // PaymentFile is read once into a local, so its getter runs once
                                // per call and the Validations read below uses that same instance.
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC6 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC5).PaymentFile;
                                if ((cC6 != null)) {
                                    // Only this branch returns true. It is reached only when the
                                    // view model and its PaymentFile are both present.
                                    return new global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool>(((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>)cC6.Validations), true);
                                }
                            }
                        }
                    }
                }
            }
			// Reached when either link was null. The list slot takes its default, null, paired
			// with false.
			return global::System.ValueTuple.Create<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool>(default(global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>), false);
		}
        
        /// <summary>
        /// Writes PaymentFile.Validations by replacing the list reference wholesale rather than
        /// changing its contents. A null c is assigned as null.
        /// </summary>
        private static void hkf(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel> c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC7 = b;
                if ((cC7 != null)) {
                    {
                        object cC8 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC7);
                        if ((cC8 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC9 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC8).PaymentFile;
                                // Without a PaymentFile there is no object to hold the list, so
                                // the write is dropped silently instead of creating a PaymentFile.
                                if ((cC9 != null)) {
                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel)cC9).Validations = ((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>)c);
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the PaymentFile.Validations path; returns the view model as object without
        /// touching its members.
        /// </summary>
        private static object hkg(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Second step of the same path. It dereferences the view model directly, so it needs a
        /// non-null argument: null throws NullReferenceException, while a null PaymentFile is
        /// simply returned as null.
        /// </summary>
        private static object hkh(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC10) {
            return cC10.PaymentFile;
        }
        
        /// <summary>
        /// Reads StatusDescription on the view model itself. This is a different property from the
        /// StatusDescription that hlu reads on the selected list item. Null view model gives (null,
        /// false); a null description on a present view model gives (null, true).
        /// </summary>
        private static global::System.ValueTuple<string, bool> hki(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC11 = b;
			if ((cC11 != null)) {
				return new global::System.ValueTuple<string, bool>(((string)cC11.StatusDescription), true);
			}
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes the view model's StatusDescription. It is skipped without error when the view
        /// model is null, and a null string is stored as given.
        /// </summary>
        private static void hkj(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC12 = b;
			if ((cC12 != null)) {
				((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC12).StatusDescription = ((string)c);
			}
		}
        
        /// <summary>
        /// Root step for the view-model StatusDescription path; an identity cast to object that
        /// passes null through unchanged.
        /// </summary>
        private static object hkk(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Reads the selected file's name through four links: view model, PaymentFileManager,
        /// SelectedPaymentFile, its Item, then Name. For example, a manager with nothing selected
        /// stops at the SelectedPaymentFile check and gives (null, false), and a selected item
        /// whose Name is null gives (null, true).
        /// </summary>
        private static global::System.ValueTuple<string, bool> hkl(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC13 = b;
                if ((cC13 != null)) {
                    {
                        object cC14 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC13);
                        if ((cC14 != null)) {
                            {
                                // The manager is kept as object and cast to IPaymentFileManager
                                // only when its next member is read. The null check therefore runs
                                // on the untyped reference first.
                                object cC15 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC14).PaymentFileManager;
                                if ((cC15 != null)) {
                                    {
                                        // This cast requires the manager object to implement
                                        // IPaymentFileManager; otherwise it throws
                                        // InvalidCastException rather than returning false.
                                        object cC16 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC15).SelectedPaymentFile;
                                        if ((cC16 != null)) {
                                            {
                                                // Here SelectedPaymentFile is treated as
                                                // SelectableListItem<PaymentFileModel>. A selection
                                                // of another run-time type throws
                                                // InvalidCastException at this point, before the
                                                // Item null check.
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC17 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC16).Item;
                                                if ((cC17 != null)) {
                                                    // True is returned only after all four links proved
                                                    // non-null. Name itself may still be null.
                                                    return new global::System.ValueTuple<string, bool>(((string)cC17.Name), true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			// Any missing link along the manager path ends here, with a null name and false.
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes Name on the selected PaymentFileModel, following the same four null checks as the
        /// getter. The assignment changes the model instance held by the selection, not a copy kept
        /// by the view model.
        /// </summary>
        private static void hkm(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC18 = b;
                if ((cC18 != null)) {
                    {
                        object cC19 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC18);
                        if ((cC19 != null)) {
                            {
                                object cC20 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC19).PaymentFileManager;
                                if ((cC20 != null)) {
                                    {
                                        object cC21 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC20).SelectedPaymentFile;
                                        if ((cC21 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC22 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC21).Item;
                                                // If the selection wraps no item, the name is not
                                                // written and no error is raised.
                                                if ((cC22 != null)) {
                                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel)cC22).Name = ((string)c);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the selected-item Name path; returns the view model as object, passing null
        /// through.
        /// </summary>
        private static object hkn(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Second step: returns PaymentFileManager. It reads the property without a check, so the
        /// view model argument must not be null.
        /// </summary>
        private static object hko(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC23) {
            return cC23.PaymentFileManager;
        }
        
        /// <summary>
        /// Third step: returns the current selection. It chains through PaymentFileManager without
        /// a check, so a null manager throws NullReferenceException here, while a null selection
        /// comes back as null.
        /// </summary>
        private static object hkp(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC24) {
            return cC24.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Fourth step: returns the selected item's Item. Both the manager and the selection must
        /// be non-null, or the chained member access throws NullReferenceException.
        /// </summary>
        private static object hkq(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC25) {
            return cC25.PaymentFileManager.SelectedPaymentFile.Item;
        }
        
        /// <summary>
        /// Reads PaymentFile.Validations along the same path and with the same results as hke:
        /// (null, false) when the view model or PaymentFile is missing, and (Validations, true)
        /// otherwise.
        /// </summary>
        private static global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool> hkr(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC26 = b;
                if ((cC26 != null)) {
                    {
                        object cC27 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC26);
                        if ((cC27 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC28 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC27).PaymentFile;
                                if ((cC28 != null)) {
                                    return new global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool>(((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>)cC28.Validations), true);
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>, bool>(default(global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>), false);
		}
        
        /// <summary>
        /// Writes PaymentFile.Validations with the same guards as hkf, replacing the list reference
        /// only when both the view model and PaymentFile exist.
        /// </summary>
        private static void hks(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel> c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC29 = b;
                if ((cC29 != null)) {
                    {
                        object cC30 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC29);
                        if ((cC30 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC31 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC30).PaymentFile;
                                if ((cC31 != null)) {
                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel)cC31).Validations = ((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileValidationModel>)c);
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step for this second Validations path; an identity cast to object.
        /// </summary>
        private static object hkt(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFile without a null check on the view model, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        private static object hku(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC32) {
            return cC32.PaymentFile;
        }
        
        /// <summary>
        /// Reads the selected item's Name through the same four links and casts as hkl, so it gives
        /// identical results for identical state.
        /// </summary>
        private static global::System.ValueTuple<string, bool> hkv(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC33 = b;
                if ((cC33 != null)) {
                    {
                        object cC34 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC33);
                        if ((cC34 != null)) {
                            {
                                object cC35 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC34).PaymentFileManager;
                                if ((cC35 != null)) {
                                    {
                                        object cC36 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC35).SelectedPaymentFile;
                                        if ((cC36 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC37 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC36).Item;
                                                if ((cC37 != null)) {
                                                    return new global::System.ValueTuple<string, bool>(((string)cC37.Name), true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes the selected item's Name with the same chain of guards as hkm; any null link
        /// makes it a no-op.
        /// </summary>
        private static void hkw(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC38 = b;
                if ((cC38 != null)) {
                    {
                        object cC39 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC38);
                        if ((cC39 != null)) {
                            {
                                object cC40 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC39).PaymentFileManager;
                                if ((cC40 != null)) {
                                    {
                                        object cC41 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC40).SelectedPaymentFile;
                                        if ((cC41 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC42 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC41).Item;
                                                if ((cC42 != null)) {
                                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel)cC42).Name = ((string)c);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step for this copy of the selected-item Name path; returns the view model as
        /// object.
        /// </summary>
        private static object hkx(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFileManager with no check; the view model argument must be non-null.
        /// </summary>
        private static object hky(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC43) {
            return cC43.PaymentFileManager;
        }
        
        /// <summary>
        /// Returns SelectedPaymentFile; it throws NullReferenceException if the manager is null.
        /// </summary>
        private static object hkz(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC44) {
            return cC44.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Returns SelectedPaymentFile.Item; it needs both the manager and the selection to be
        /// present.
        /// </summary>
        private static object hla(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC45) {
            return cC45.PaymentFileManager.SelectedPaymentFile.Item;
        }
        
        /// <summary>
        /// Reads IsRemovable on the selected PaymentFileModel. Since a bool cannot be null, a
        /// broken path and a non-removable file both carry false as the value. Only the flag
        /// separates (false, false), meaning nothing selected, from (false, true), meaning selected
        /// but not removable.
        /// </summary>
        private static global::System.ValueTuple<bool, bool> hlb(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC46 = b;
                if ((cC46 != null)) {
                    {
                        object cC47 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC46);
                        if ((cC47 != null)) {
                            {
                                object cC48 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC47).PaymentFileManager;
                                if ((cC48 != null)) {
                                    {
                                        object cC49 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC48).SelectedPaymentFile;
                                        if ((cC49 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC50 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC49).Item;
                                                if ((cC50 != null)) {
                                                    // Reached only when the view model, manager,
                                                    // selection and Item are all non-null.
                                                    return new global::System.ValueTuple<bool, bool>(((bool)cC50.IsRemovable), true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			// Any missing link yields the pair (false, false).
			return global::System.ValueTuple.Create<bool, bool>(default(bool), false);
		}
        
        /// <summary>
        /// Writes IsRemovable on the selected PaymentFileModel. When any of the four links is null
        /// the value is dropped without an error.
        /// </summary>
        private static void hlc(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, bool c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC51 = b;
                if ((cC51 != null)) {
                    {
                        object cC52 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC51);
                        if ((cC52 != null)) {
                            {
                                object cC53 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC52).PaymentFileManager;
                                if ((cC53 != null)) {
                                    {
                                        object cC54 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC53).SelectedPaymentFile;
                                        if ((cC54 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC55 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC54).Item;
                                                // The check on the selected Item is the last guard
                                                // before the flag is stored on the model.
                                                if ((cC55 != null)) {
                                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel)cC55).IsRemovable = ((bool)c);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the IsRemovable path; an identity cast that never throws.
        /// </summary>
        private static object hld(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFileManager and needs a non-null view model.
        /// </summary>
        private static object hle(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC56) {
            return cC56.PaymentFileManager;
        }
        
        /// <summary>
        /// Returns the selection by chaining through the manager without a check, so a null manager
        /// throws NullReferenceException.
        /// </summary>
        private static object hlf(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC57) {
            return cC57.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Returns the selection's Item; the manager and the selection must both be non-null.
        /// </summary>
        private static object hlg(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC58) {
            return cC58.PaymentFileManager.SelectedPaymentFile.Item;
        }
        
        /// <summary>
        /// Reads DeleteCommand, a command that takes a string parameter. A null view model gives
        /// (null, false), and a present view model gives (command, true) even when the command is
        /// null.
        /// </summary>
        private static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<string>, bool> hlh(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC59 = b;
			if ((cC59 != null)) {
				return new global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<string>, bool>(((global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<string>)cC59.DeleteCommand), true);
			}
			return global::System.ValueTuple.Create<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<string>, bool>(default(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<string>), false);
		}
        
        /// <summary>
        /// Root step of the DeleteCommand path; returns the view model as object.
        /// </summary>
        private static object hli(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Reads PaymentFile.HashedId. It stops with (null, false) when the view model or
        /// PaymentFile is null, and returns (HashedId, true) otherwise, including when HashedId is
        /// null.
        /// </summary>
        private static global::System.ValueTuple<string, bool> hlj(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC60 = b;
                if ((cC60 != null)) {
                    {
                        object cC61 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC60);
                        if ((cC61 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC62 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC61).PaymentFile;
                                if ((cC62 != null)) {
                                    return new global::System.ValueTuple<string, bool>(((string)cC62.HashedId), true);
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes PaymentFile.HashedId only when both the view model and PaymentFile are present; a
        /// null c is stored as null.
        /// </summary>
        private static void hlk(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC63 = b;
                if ((cC63 != null)) {
                    {
                        object cC64 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC63);
                        if ((cC64 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC65 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC64).PaymentFile;
                                // A missing PaymentFile means no write and no exception.
                                if ((cC65 != null)) {
                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel)cC65).HashedId = ((string)c);
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the HashedId path; an identity cast to object.
        /// </summary>
        private static object hll(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFile with no check, so the view model argument must not be null.
        /// </summary>
        private static object hlm(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC66) {
            return cC66.PaymentFile;
        }
        
        /// <summary>
        /// A third reader of the selected item's Name, identical in path, casts and results to hkl
        /// and hkv.
        /// </summary>
        private static global::System.ValueTuple<string, bool> hln(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC67 = b;
                if ((cC67 != null)) {
                    {
                        object cC68 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC67);
                        if ((cC68 != null)) {
                            {
                                object cC69 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC68).PaymentFileManager;
                                if ((cC69 != null)) {
                                    {
                                        object cC70 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC69).SelectedPaymentFile;
                                        if ((cC70 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC71 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC70).Item;
                                                if ((cC71 != null)) {
                                                    return new global::System.ValueTuple<string, bool>(((string)cC71.Name), true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// A third writer of the selected item's Name, with the same four guards as hkm and hkw.
        /// </summary>
        private static void hlo(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC72 = b;
                if ((cC72 != null)) {
                    {
                        object cC73 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC72);
                        if ((cC73 != null)) {
                            {
                                object cC74 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC73).PaymentFileManager;
                                if ((cC74 != null)) {
                                    {
                                        object cC75 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC74).SelectedPaymentFile;
                                        if ((cC75 != null)) {
                                            {
                                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel cC76 = ((global::MobileApp.Shared.Models.Common.SelectableListItem<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel>)cC75).Item;
                                                if ((cC76 != null)) {
                                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileModel)cC76).Name = ((string)c);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step for this Name path; returns the view model as object.
        /// </summary>
        private static object hlp(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFileManager without a null check on the view model.
        /// </summary>
        private static object hlq(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC77) {
            return cC77.PaymentFileManager;
        }
        
        /// <summary>
        /// Returns SelectedPaymentFile; it throws NullReferenceException if the manager is null.
        /// </summary>
        private static object hlr(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC78) {
            return cC78.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Returns SelectedPaymentFile.Item; the manager and the selection must both be present.
        /// </summary>
        private static object hls(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC79) {
            return cC79.PaymentFileManager.SelectedPaymentFile.Item;
        }
        
        /// <summary>
        /// Returns the view model itself. Unlike the other getters it does no null check, so even a
        /// null argument gives (null, true) rather than a false flag.
        /// </summary>
        private static global::System.ValueTuple<global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel, bool> hlt(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return new global::System.ValueTuple<global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel, bool>((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b, true);
		}
        
        /// <summary>
        /// Reads StatusDescription on the selection itself rather than on its Item, so the path is
        /// one link shorter than the Name path. A null view model, manager or selection gives
        /// (null, false).
        /// </summary>
        private static global::System.ValueTuple<string, bool> hlu(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC80 = b;
                if ((cC80 != null)) {
                    {
                        object cC81 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC80);
                        if ((cC81 != null)) {
                            {
                                object cC82 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC81).PaymentFileManager;
                                if ((cC82 != null)) {
                                    {
                                        // This check guards the last link; after it only the cast
                                        // and the property read remain.
                                        object cC83 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC82).SelectedPaymentFile;
                                        if ((cC83 != null)) {
                                            // Here the same SelectedPaymentFile property is cast
                                            // to PaymentFileModelListItem, whereas the Name and
                                            // IsRemovable paths cast it to
                                            // SelectableListItem<PaymentFileModel>. The selection
                                            // must be of a type that fits whichever path is read,
                                            // or this cast throws InvalidCastException.
                                            return new global::System.ValueTuple<string, bool>(((string)((global::MobileApp.Shared.Models.Payment.PaymentFileModelListItem)cC83).StatusDescription), true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			// Reached when the view model, manager or selection is null; the result is (null,
			// false).
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes StatusDescription on the selected PaymentFileModelListItem after checking the
        /// view model, manager and selection. There is no Item check because the value lives on the
        /// list item itself.
        /// </summary>
        private static void hlv(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC84 = b;
                if ((cC84 != null)) {
                    {
                        object cC85 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC84);
                        if ((cC85 != null)) {
                            {
                                object cC86 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC85).PaymentFileManager;
                                if ((cC86 != null)) {
                                    {
                                        object cC87 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC86).SelectedPaymentFile;
                                        // With no selection there is no list item to update, so
                                        // the write is skipped.
                                        if ((cC87 != null)) {
                                            ((global::MobileApp.Shared.Models.Payment.PaymentFileModelListItem)cC87).StatusDescription = ((string)c);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the list-item StatusDescription path; an identity cast to object.
        /// </summary>
        private static object hlw(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFileManager and needs a non-null view model.
        /// </summary>
        private static object hlx(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC88) {
            return cC88.PaymentFileManager;
        }
        
        /// <summary>
        /// Returns the selection by chaining through the manager without a check, so a null manager
        /// throws NullReferenceException.
        /// </summary>
        private static object hly(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC89) {
            return cC89.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Reads DateDescription on the selected PaymentFileModelListItem, with the same three null
        /// checks and the same run-time cast requirement as hlu.
        /// </summary>
        private static global::System.ValueTuple<string, bool> hlz(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC90 = b;
                if ((cC90 != null)) {
                    {
                        object cC91 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC90);
                        if ((cC91 != null)) {
                            {
                                object cC92 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC91).PaymentFileManager;
                                if ((cC92 != null)) {
                                    {
                                        object cC93 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC92).SelectedPaymentFile;
                                        if ((cC93 != null)) {
                                            // True is returned only after the view model, manager
                                            // and selection all proved non-null; the description
                                            // itself may be null.
                                            return new global::System.ValueTuple<string, bool>(((string)((global::MobileApp.Shared.Models.Payment.PaymentFileModelListItem)cC93).DateDescription), true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<string, bool>(default(string), false);
		}
        
        /// <summary>
        /// Writes DateDescription on the selected list item. If the view model, manager or
        /// selection is null, nothing is stored.
        /// </summary>
        private static void hma(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, string c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC94 = b;
                if ((cC94 != null)) {
                    {
                        object cC95 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC94);
                        if ((cC95 != null)) {
                            {
                                object cC96 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC95).PaymentFileManager;
                                if ((cC96 != null)) {
                                    {
                                        object cC97 = ((global::MobileApp.Shared.Managers.IPaymentFileManager)cC96).SelectedPaymentFile;
                                        if ((cC97 != null)) {
                                            ((global::MobileApp.Shared.Models.Payment.PaymentFileModelListItem)cC97).DateDescription = ((string)c);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the DateDescription path; returns the view model as object.
        /// </summary>
        private static object hmb(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFileManager with no check on the view model.
        /// </summary>
        private static object hmc(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC98) {
            return cC98.PaymentFileManager;
        }
        
        /// <summary>
        /// Returns SelectedPaymentFile; it needs a non-null manager or throws
        /// NullReferenceException.
        /// </summary>
        private static object hmd(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC99) {
            return cC99.PaymentFileManager.SelectedPaymentFile;
        }
        
        /// <summary>
        /// Reads PaymentFile.Subsets. A null view model or null PaymentFile gives (null, false). An
        /// existing PaymentFile with a null or empty Subsets list gives that list with true.
        /// </summary>
        private static global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>, bool> hme(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC100 = b;
                if ((cC100 != null)) {
                    {
                        object cC101 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC100);
                        if ((cC101 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC102 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC101).PaymentFile;
                                if ((cC102 != null)) {
                                    return new global::System.ValueTuple<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>, bool>(((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>)cC102.Subsets), true);
                                }
                            }
                        }
                    }
                }
            }
			return global::System.ValueTuple.Create<global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>, bool>(default(global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>), false);
		}
        
        /// <summary>
        /// Writes PaymentFile.Subsets by replacing the list reference when both links exist. The
        /// view model's separate PaymentFileSubsets collection is not touched by this write.
        /// </summary>
        private static void hmf(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel> c) {
			{
                global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC103 = b;
                if ((cC103 != null)) {
                    {
                        object cC104 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC103);
                        if ((cC104 != null)) {
                            {
                                global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel cC105 = ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC104).PaymentFile;
                                // A missing PaymentFile makes the call a silent no-op.
                                if ((cC105 != null)) {
                                    ((global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileDetailModel)cC105).Subsets = ((global::System.Collections.Generic.List<global::ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models.PaymentFileSubsetModel>)c);
                                }
                            }
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Root step of the Subsets path; an identity cast to object.
        /// </summary>
        private static object hmg(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Returns PaymentFile with no null check, so the view model argument must not be null.
        /// </summary>
        private static object hmh(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC106) {
            return cC106.PaymentFile;
        }
        
        /// <summary>
        /// Reads PaymentFileSubsets, the view model's own ObservableCollection of subset list
        /// items, which is distinct from PaymentFile.Subsets. A null view model gives (null,
        /// false).
        /// </summary>
        private static global::System.ValueTuple<global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool> hmi(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC107 = b;
			if ((cC107 != null)) {
				return new global::System.ValueTuple<global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool>(((global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>)cC107.PaymentFileSubsets), true);
			}
			return global::System.ValueTuple.Create<global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool>(default(global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>), false);
		}
        
        /// <summary>
        /// Replaces the whole PaymentFileSubsets collection reference rather than adding or
        /// removing items. A null view model makes the call a no-op.
        /// </summary>
        private static void hmj(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b, global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem> c) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC108 = b;
			if ((cC108 != null)) {
				((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)cC108).PaymentFileSubsets = ((global::System.Collections.ObjectModel.ObservableCollection<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>)c);
			}
		}
        
        /// <summary>
        /// Root step of the PaymentFileSubsets path; returns the view model as object.
        /// </summary>
        private static object hmk(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
        
        /// <summary>
        /// Reads GoToPaymentFileSubsetDetailCommand, a command whose parameter is a
        /// PaymentFileSubsetModelListItem. A present view model gives (command, true) even when the
        /// command is null; a null view model gives (null, false).
        /// </summary>
        private static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool> hml(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel cC109 = b;
			if ((cC109 != null)) {
				return new global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool>(((global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>)cC109.GoToPaymentFileSubsetDetailCommand), true);
			}
			return global::System.ValueTuple.Create<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>, bool>(default(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::MobileApp.Shared.Models.Payment.PaymentFileSubsetModelListItem>), false);
		}
        
        /// <summary>
        /// Root step of the subset-detail command path. Like every root method, it is an identity
        /// cast that never dereferences its argument.
        /// </summary>
        private static object hmm(global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel b) {
			return ((global::MobileApp.Shared.ViewModels.Payment.Details.PaymentFilesDetailViewModel)b);
		}
    }
}
