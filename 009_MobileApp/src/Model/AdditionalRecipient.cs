/*
 * Pairs a recipient Type with its Value as two free-text strings.
 */
using System;

namespace MobileApp.Model
{
    public class AdditionalRecipient
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
