/*
 * Drives a step-by-step card payment form with card number, holder name, validity date, CVV and
 * payment sum, each on its own panel. NextCommand finds the visible panel and runs that step's
 * validator. On success it hides the panel and shows the next one, changing border colours, step
 * and button captions and the card's FlipState. Each validator clears the step's error label and
 * checks the entry text; on failure it fills in and shows the label and returns false, so the step
 * stays open. ResetProps sets the starting state, and after the sum step the Done panel replaces
 * Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Extentions;
using MobileApp.Helpers;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class CreditCardEditViewModel : ViewModelBase
    {
        #region commands

        /// <summary>
        /// The getter builds a new Command on every read; the else-if chain advances at most one
        /// step per execution, chosen by the first visible panel in number, name, validity, CVV,
        /// sum order.
        /// </summary>
        public Command NextCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (Number.Panel.IsVisible)
                    {
                        if (!ValidatedNumberNext())
                            return;

                        Number.Panel.IsVisible = false;
                        Number.BorderSpot.BorderColor = Color.Transparent;

                        // The panel just hidden reads false, so its negation shows the next panel.
                        Name.Panel.IsVisible = !Number.Panel.IsVisible;
                        Name.BorderSpot.BorderColor = Color.Yellow;
                        StepText.Text = "Введите реквизиты карты:";
                    }

                    else if (Name.Panel.IsVisible)
                    {
                        if (!ValidatedNameNext())
                            return;

                        Name.Panel.IsVisible = false;
                        Name.BorderSpot.BorderColor = Color.Transparent;

                        Valid.Panel.IsVisible = !Name.Panel.IsVisible;
                        Valid.BorderSpot.BorderColor = Color.Yellow;
                        StepText.Text = "Введите реквизиты карты:";
                    }

                    else if (Valid.Panel.IsVisible)
                    {
                        if (!ValidatedValidNext())
                            return;

                        Valid.Panel.IsVisible = false;
                        Valid.BorderSpot.BorderColor = Color.Transparent;

                        Cvv.Panel.IsVisible = !Valid.Panel.IsVisible;
                        Cvv.BorderSpot.BorderColor = Color.Yellow;

                        // FlipState turns to Back while the CVV is entered and returns to Front
                        // when the sum step opens.
                        CardSimulationInfo.FlipState = FlipState.Back;
                        StepText.Text = "Введите реквизиты карты:";
                        ButtonText.Text = "Далее";
                    }

                    else if (Cvv.Panel.IsVisible)
                    {
                        if (!ValidatedCvvNext())
                            return;

                        Cvv.Panel.IsVisible = false;
                        Cvv.BorderSpot.BorderColor = Color.Transparent;

                        // The sum step gets no border highlight.
                        PaymentSumm.Panel.IsVisible = !Cvv.Panel.IsVisible;

                        CardSimulationInfo.FlipState = FlipState.Front;
                        StepText.Text = "Введите сумму платежа:";
                        ButtonText.Text = "Далее";
                    }

                    else if (PaymentSumm.Panel.IsVisible)
                    {
                        if (!ValidatedSummNext())
                            return;

                        StepText.Text = "Рассчитать комиссию";
                        ButtonText.Text = "Рассчитать комиссию";
                        // The sum panel stays visible, so a later execution re-runs the sum check
                        // and sets the same captions again.
                        Next.Panel.IsVisible = false;
                        Done.Panel.IsVisible = true;
                    }
                });
            }
        }

        #endregion commands

        #region validation
        bool ValidatedNumberNext()
        {
            Number.ErrorMsg.IsVisible = false;

            // The text must be exactly 19 characters; the || chain stops early, so
            // IsACreditCardValid only sees 19-character text.
            if (string.IsNullOrEmpty(Number?.Entry?.Text) || !Number.Entry.Text.Length.Equals(19) || !CreditCardHelp.IsACreditCardValid(Number.Entry.Text))
            {
                Number.ErrorMsg.Text = "Неправильный номер карты";
                Number.ErrorMsg.IsVisible = true;
                return false;
            }
            else
            {
                Number.ErrorMsg.IsVisible = false;
                return true;
            }
        }

        bool ValidatedNameNext()
        {
            Name.ErrorMsg.IsVisible = false;

            // Accepts any non-empty text containing a space, such as two words; a single word
            // fails.
            if (string.IsNullOrEmpty(Name?.Entry?.Text) || !Name.Entry.Text.Contains(" "))
            {
                Name.ErrorMsg.Text = "Неправильное имя держателя карты";
                Name.ErrorMsg.IsVisible = true;
                return false;
            }
            else
            {
                Name.ErrorMsg.IsVisible = false;
                return true;
            }
        }

        bool ValidatedValidNext()
        {
            Valid.ErrorMsg.IsVisible = false;


            var errMessage = "";
            var listMonth = new List<string>() { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            var listYear = new List<string>();
            // Two-digit endings of the current UTC year and the 14 following years, 15 values in
            // all; Substring(2, 2) of a four-digit year keeps its last two digits.
            for (int i = DateTime.UtcNow.Year; i < DateTime.UtcNow.AddYears(15).Year; i++)
                listYear.Add(i.ToString().Substring(2, 2));


            // Requiring exactly 5 characters, as in MM/yy, comes before the Substring calls, so
            // they cannot run past the end of the text.
            if (string.IsNullOrEmpty(Valid?.Entry?.Text) || !Valid.Entry.Text.Length.Equals(5))
            {
                Valid.ErrorMsg.Text = "Неправильный срок действия карты";
                Valid.ErrorMsg.IsVisible = true;
                return false;
            }



            // Month and year are checked separately and their messages joined, so a text with both
            // wrong shows two lines.
            if (!listMonth.Contains(Valid.Entry.Text.Substring(0, 2)))
            {
                errMessage += "Неправильный месяц\n";
            }
            if (!listYear.Contains(Valid.Entry.Text.Substring(3, 2)))
            {
                errMessage += "Неправильный год";
            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                Valid.ErrorMsg.Text = errMessage;
                Valid.ErrorMsg.IsVisible = true;
                return false;
            }

            // Parsing needs the slash at position 2; another separator character is rejected here.
            if (!DateTime.TryParseExact(Valid.Entry.Text, "MM/yy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var pickedDate))
            {
                Valid.ErrorMsg.Text = "Неправильный срок действия карты";
                Valid.ErrorMsg.IsVisible = true;
                return false;
            }
            // pickedDate is the first day of the month at midnight, and adding daysInMonth - 1
            // gives the month's last day at midnight; for a 30-day month that is the 30th at
            // 00:00, and any later DateTime.Now fails.
            var daysInMonth = DateTime.DaysInMonth(pickedDate.Year, pickedDate.Month);
            if (pickedDate.AddDays(daysInMonth - 1) < DateTime.Now)
            {
                Valid.ErrorMsg.Text = "Срок действия карты истек";
                Valid.ErrorMsg.IsVisible = true;
                return false;
            }
            else
            {
                Valid.ErrorMsg.IsVisible = false;
                return true;
            }
        }

        bool ValidatedCvvNext()
        {
            Cvv.ErrorMsg.IsVisible = false;

            // Any text of three or more characters passes.
            if (string.IsNullOrEmpty(Cvv?.Entry?.Text) || Cvv.Entry.Text.Length < 3)
            {
                Cvv.ErrorMsg.Text = "Неправильный CVV/CVV2 код";
                Cvv.ErrorMsg.IsVisible = true;
                return false;
            }
            else
            {
                Cvv.ErrorMsg.IsVisible = false;
                return true;
            }
        }

        bool ValidatedSummNext()
        {
            PaymentSumm.ErrorMsg.IsVisible = false;

            if (string.IsNullOrEmpty(PaymentSumm?.Entry?.Text))
            {
                PaymentSumm.ErrorMsg.Text = "Неправильная сумма";
                PaymentSumm.ErrorMsg.IsVisible = true;
                return false;
            }
            else if (!double.TryParse(PaymentSumm.Entry.Text, out var summ))
            {
                PaymentSumm.ErrorMsg.Text = "Неправильная сумма";
                PaymentSumm.ErrorMsg.IsVisible = true;
                return false;
            }
            else if (summ < 10)
            {
                PaymentSumm.ErrorMsg.Text = "Сумма не может быть меньше 10 рублей";
                PaymentSumm.ErrorMsg.IsVisible = true;
                return false;
            }
            else if (summ > 15000)
            {
                PaymentSumm.ErrorMsg.Text = "Сумма не может быть больше 15 000 рублей";
                PaymentSumm.ErrorMsg.IsVisible = true;
                return false;
            }
            else
            {
                PaymentSumm.ErrorMsg.IsVisible = false;
                return true;
            }
        }
        #endregion validation

        #region ui

        /// <summary>
        /// Each UI element is a property raised through SetProperty, so the page can bind to the
        /// step objects.
        /// </summary>
        ViewFlipper _cardSimulationInfo;
        public ViewFlipper CardSimulationInfo
        {
            get => _cardSimulationInfo;
            set => SetProperty(ref _cardSimulationInfo, value);
        }

        EntryPage _number;
        public EntryPage Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        EntryPage _name;
        public EntryPage Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        EntryPage _valid;
        public EntryPage Valid
        {
            get => _valid;
            set => SetProperty(ref _valid, value);
        }

        EntryPage _cvv;
        public EntryPage Cvv
        {
            get => _cvv;
            set => SetProperty(ref _cvv, value);
        }

        Image _logoCreditCard;
        public Image LogoCreditCard
        {
            get => _logoCreditCard;
            set => SetProperty(ref _logoCreditCard, value);
        }

        Label _buttonText;
        public Label ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        Label _stepText;
        public Label StepText
        {
            get => _stepText;
            set => SetProperty(ref _stepText, value);
        }

        EntryPage _paymentSumm;
        public EntryPage PaymentSumm
        {
            get => _paymentSumm;
            set => SetProperty(ref _paymentSumm, value);
        }

        EntryPage _next;
        public EntryPage Next
        {
            get => _next;
            set => SetProperty(ref _next, value);
        }

        EntryPage _done;
        public EntryPage Done
        {
            get => _done;
            set => SetProperty(ref _done, value);
        }

        /// <summary>
        /// Builds a fresh set of step objects; each initializer replaces the Panel made by
        /// EntryPage's constructor, while Entry, ErrorMsg and BorderSpot keep their defaults unless
        /// set here.
        /// </summary>
        private void ResetProps()
        {
            // Only the number step starts visible and highlighted, matching the first branch of
            // NextCommand.
            Number = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = true
                },
                BorderSpot = new Frame() { BorderColor = Color.Yellow },
            };

            Name = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = false
                }
            };

            Valid = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = false
                }
            };

            Cvv = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = false
                }
            };

            PaymentSumm = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = false
                }
            };

            ButtonText = new Label()
            {
                Text = "Далее"
            };

            StepText = new Label()
            {
                Text = "Введите реквизиты карты:"
            };

            // Next starts visible and Done hidden; NextCommand swaps them after the sum step.
            Next = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = true
                }
            };

            Done = new EntryPage
            {
                Panel = new StackLayout()
                {
                    IsVisible = false
                }
            };

            CardSimulationInfo = new ViewFlipper();
            LogoCreditCard = new Image();
        }
        public CreditCardEditViewModel()
        {
            // Runs before any binding, so NextCommand and the validators find non-null steps.
            ResetProps();
        }
        #endregion ui
    }

    /// <summary>
    /// Groups one step's panel, input, error label and border; the constructor fills all four, so
    /// validators and NextCommand can use them without null checks.
    /// </summary>
    public class EntryPage
    {
        public EntryPage()
        {
            Panel = new StackLayout();
            Entry = new Entry();
            ErrorMsg = new Label();
            BorderSpot = new Frame();
        }

        public StackLayout Panel { get; set; }
        public Entry   Entry     { get; set; }
        public Label   ErrorMsg  { get; set; }
        public Frame   BorderSpot  { get; set; }
    }
}
