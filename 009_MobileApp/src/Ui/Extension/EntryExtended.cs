/*
 * An Entry that attaches the effect resolved as "Effects.ClearEntryEffect" when it is built, and
 * adds a bindable return-key type that defaults to Done.
 */
using Xamarin.Forms;
using MobileApp.Common.Enums;

namespace MobileApp.Ui.Extension
{
    public class EntryExtended : Entry
    {
        public EntryExtended()
        {
            Effects.Add(Effect.Resolve("Effects.ClearEntryEffect"));
        }

        public static readonly BindableProperty ReturnKeyTypeProperty =
                    BindableProperty.Create("ReturnKeyType", typeof(ReturnKeyType), typeof(EntryExtended), ReturnKeyType.Done);

        public ReturnKeyType ReturnKeyType
        {
            get { return (ReturnKeyType)GetValue(ReturnKeyTypeProperty); }
            set { SetValue(ReturnKeyTypeProperty, value); }
        }

        /// <summary>
        /// Matches the name registered for ReturnKeyTypeProperty, so it can be compared with
        /// PropertyChanged names.
        /// </summary>
        public const string ReturnKeyPropertyName = "ReturnKeyType";
    }
}
