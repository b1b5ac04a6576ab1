/*
 * Formats an Entry's text against a mask as the user types. Characters in the mask other than 'X'
 * are literals that get inserted at their positions. Input longer than the mask loses its last
 * character. Setting Mask rebuilds the table of literal positions, and the TextChanged handler
 * reads that table; the handler is attached and detached with the behavior.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileApp.Behaviors
{
    public class MaskedBehavior : Behavior<Entry>
    {
        string _mask = "";
        IDictionary<int, char> _positions;

        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                SetPositions();
            }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Maps each non-'X' index to its literal. An empty or null mask clears the table, so the
        /// handler then leaves text unchanged.
        /// </summary>
        void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var dict = new Dictionary<int, char>();
            for (int i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] != 'X')
                    dict.Add(i, Mask[i]);
            }

            _positions = dict;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
                return;

            if (text.Length > _mask.Length)
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            // With mask "XXX-XX" and text "1234", index 3 holds '4', so '-' is inserted, giving
            // "123-4". Assigning Text fires this handler again, and that pass finds nothing to
            // change.
            foreach (KeyValuePair<int, char> item in _positions)
            {
                if (text.Length >= item.Key + 1)
                {
                    var stringValue = item.Value.ToString();

                    if (text.Substring(item.Key, 1) != stringValue)
                        text = text.Insert(item.Key, stringValue);
                }
            }

            if (entry.Text != text)
                entry.Text = text;
        }
    }
}
