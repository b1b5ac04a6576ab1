/*
 * Maps a JSON word list: JsonWords holds a list of Datum entries, each wrapping one Word with its
 * value and syllable count.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class JsonWords
    {
        /// <summary>
        /// The property names are lowercase, so matching JSON keys depends on how the serializer
        /// compares names.
        /// </summary>
        public List<Datum> data { get; set; }
    }
    public class Word
    {
        public string value { get; set; }
        /// <summary>
        /// numSyllables is a plain int, so a missing count reads as 0.
        /// </summary>
        public int numSyllables { get; set; }
    }

    public class Datum
    {
        public Word word { get; set; }
    }
}
