/*
 * Pulls fields out of a string of tag-length-value text, in which a tag name is followed by two
 * characters read as a hexadecimal length and then twice that many characters of value.
 * GetTagNameFromIcDecryptedData looks at the first four characters of the data and reports which
 * known tag constant from MobileAppStaticValue they contain. It records each reported tag in an
 * accumulator string that the caller passes by ref, so the same tag is not reported twice. The
 * other public methods take a tag name and the data and return the tag, its length text and its
 * value joined as one string, with getActualTagLengthwithTagName and RemoveFirst as helpers. The
 * class keeps no fields, so all state travels through parameters and return values, and only the
 * tag-name lookup catches exceptions.
 */
using MobileApp.BAL.BLL;
using MobileApp.Utility;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace MobileApp.DAL
{
    public class DLDetails
    {
     
       
        
        /// <summary>
        /// This method is to find the available important fields in the IC Decrypted Data.
        /// </summary>
        /// <param name="icDecryptedData">Returns the IC Decrypted Data</param>
        /// <param name="isExists">if the particular tag is available in the IC decrypted data, the flag will be set as ture.</param>
        /// <returns>Returns the particular IC decrypted key</returns>
        public string GetTagNameFromIcDecryptedData(string icDecryptedData, out bool isExists, ref string alreadyReadedTag)
        {

            // Holds the four-character window that is matched against the known tags. It stays
            // empty for data of three characters or fewer, and it is returned as is when no branch
            // below matches, so the caller then gets the raw window back rather than a tag name.
            string retTagValue = string.Empty;

            // The length check keeps Substring from throwing on short data.
            if (icDecryptedData.Length > 3)
            {
                // Only the first four characters are examined. A tag further into the data is not
                // seen until the text before it has been removed from the string passed in.
                retTagValue = icDecryptedData.Substring(0, 4);
            }
            // Any exception raised while matching is logged in the catch below, and the caller
            // then sees isExists false together with the window.
            try
            {
                // The branches are tried top to bottom, and the first one wins whose constant
                // appears in the window and is not yet in the accumulator. Contains is a substring
                // test, so a constant shorter than four characters matches at any position in the
                // window, and the order of these branches decides which tag is reported when
                // several fit. A tag already in the accumulator is skipped and later branches are
                // tried, so repeated calls on the same window can report different tags.
                if (retTagValue.Contains(MobileAppStaticValue.tag82) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag82))
                {
                    // isExists is assigned on every path because it is an out parameter. True
                    // means retTagValue now holds the matched constant rather than the raw window.
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag82;
                    // Appending the tag to the ref accumulator marks it as read for later calls
                    // that pass the same string back in. The check above is a Contains test on
                    // this concatenation, so any stored text that contains the constant counts as
                    // read.
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag82.ToString();
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F4C) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F4C))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F4C;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F4C.ToString();
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F24) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F24))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F24;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F24;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F28) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F28))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F28;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F28;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F30) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F30))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F30;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F30;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F40) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F40))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F40;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F40;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F25) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F25))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F25;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F25;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tagDF35) && !alreadyReadedTag.Contains(MobileAppStaticValue.tagDF35))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tagDF35;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tagDF35;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F11) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F11))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F11;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F21) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F21))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F21;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F21;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F20) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F20))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F20;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F20;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag57) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag57))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag57;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag57;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F24) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F24))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F24;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F24;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F2A) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F2A))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F2A;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F2A;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5F34) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5F34))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5F34;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5F34;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag84) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag84))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag84;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag84;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag95) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag95))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag95;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag95;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9A) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9A))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9A;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9A;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9C) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9C))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9C;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9C;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F02) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F02))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F02;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F02;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F03) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F03))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F03;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F03;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F06) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F06))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F06;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F06;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F07) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F07))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F07;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F07;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F09) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F09))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F09;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F09;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F0D) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F0D))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F0D;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F0D;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F0E) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F0E))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F0E;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F0E;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F0F) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F0F))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F0F;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F0F;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F10) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F10))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F10;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F10;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F12) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F12))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F12;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F1A) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F1A))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F1A;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F1A;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F1E) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F1E))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F1E;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F1E;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F26) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F26))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F26;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F26;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F27) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F27))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F27;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F27;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F33) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F33))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F33;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F33;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F34) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F34))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F34;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F34;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F35) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F35))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F35;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F35;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F36) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F36))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F36;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F36;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F37) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F37))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F37;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F37;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F39) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F39))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F39;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F39;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F41) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F41))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F41;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F41;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F53) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F53))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F53;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F53;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F6E) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F6E))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F6E;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F6E;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag4F) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag4F))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag4F;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag4F;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag5A) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag5A))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag5A;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag5A;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag8E) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag8E))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag8E;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag8E;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9B) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9B))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9B;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9B;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag50) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag50))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag50;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag50;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F08) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F08))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F08;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F08;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F01) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F01))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F01;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F01;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F15) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F15))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F15;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F15;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F6D) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F6D))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F6D;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F6D;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F1C) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F1C))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F1C;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F1C;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F66) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F66))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F66;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F66;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F6C) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F6C))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F6C;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F6C;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F16) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F16))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F16;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F16;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag9F4E) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag9F4E))
                {
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag9F4E;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag9F4E;
                }
                else if (retTagValue.Contains(MobileAppStaticValue.tag8C) && !alreadyReadedTag.Contains(MobileAppStaticValue.tag8C))
                {
                    // This is the last known tag in the chain. A new tag needs another branch
                    // before the else, and its position relative to shorter constants matters for
                    // the substring reason described at the first branch.
                    isExists = true;
                    retTagValue = MobileAppStaticValue.tag8C;
                    alreadyReadedTag = alreadyReadedTag + MobileAppStaticValue.tag8C;
                }
                else
                {
                    icDecryptedData = icDecryptedData.Substring(0, retTagValue.Length);
                    // No known, unread tag was found. The returned string is therefore the window
                    // itself, or empty for short data, rather than one of the constants.
                    isExists = false;
                }
            }
            catch (Exception e)
            {
                // Assigning isExists here satisfies the out-parameter rule on the exception path.
                // The returned value is whatever retTagValue held when the exception was raised.
                isExists = false;
                MobileApp.Utility.ErrorLogging.LogInfo("IcData Not Found" + retTagValue);
                MobileApp.Utility.ErrorLogging.LogInfo("Tag Not Found" + retTagValue);
                MobileApp.Utility.ErrorLogging.LogError(e);
            }
            // The result is either a matched constant or the raw window, and isExists tells the
            // two apart.
            return retTagValue;

        }

        /// <summary>
        /// Find out the Tag length and name and value from the tag name and length.
        /// </summary>
        /// <param name="tagName">Tag name such as 9F36</param>
        /// <param name="tagLength">The number of iteration needed in to the IC Decrypted data to get the entire value</param>
        /// <param name="icDecryptedData">IC Decrypted data to get the value </param>
        /// <returns>Returns the tag name, length and the value togather </returns>
        public string GetTagLengthNameValueFromTagNameLength(string tagName, int tagLength, string icDecryptedData)
        {
            // tagvalue is the result and stays empty on every path that finds no usable header.
            // retAmountCPSResp collects the value characters, and tagLengthHx holds the length
            // text used in the header.
            string tagvalue = string.Empty;
            string retAmountCPSResp = string.Empty;
            string tagNameLength = string.Empty;
            string tagLengthHx = string.Empty;


            // For this tag and the two handled below, the tagLength argument is overwritten by the
            // length found in the data, so the caller's value has no effect.
            if (tagName.Equals(MobileAppStaticValue.tag9F10))
            {
                // The two characters after the first occurrence of the tag are read as the length.
                // They are parsed as hex, so "12" gives 18, and the raw text is kept for the
                // header. If the tag is absent, Split returns one element and indexing [1] throws.
                tagLengthHx = icDecryptedData.Replace(tagName, "@").ToString().Split('@')[1].ToString().Substring(0, 2);
                tagLength = Int32.Parse(tagLengthHx, System.Globalization.NumberStyles.HexNumber);
            }

            // This is the same lookup as above. Split('@')[1] begins right after the first
            // occurrence of the tag, and its first two characters are the length, so "0A" gives
            // 10. Fewer than two characters there makes Substring throw.
            if (tagName.Equals(MobileAppStaticValue.tag84))
            {
                tagLengthHx = icDecryptedData.Replace(tagName, "@").ToString().Split('@')[1].ToString().Substring(0, 2);
                tagLength = Int32.Parse(tagLengthHx, System.Globalization.NumberStyles.HexNumber);
            }

            if (tagName.Equals(MobileAppStaticValue.tag9F12))
            {
                // The five-slot array is only a placeholder. When the tag is absent from the data,
                // its slots stay null and Convert.ToInt32(null) yields 0, so the method returns an
                // empty string at the zero-length check.
                string[] getActualTagLengthwithTagNameList = new String[5];
                if (icDecryptedData.Contains(MobileAppStaticValue.tag9F12))
                {
                    // The helper returns the decimal length in slot 0 and the two raw characters
                    // in slot 1. For length text "10" it returns {"16", "10"}.
                    getActualTagLengthwithTagNameList=getActualTagLengthwithTagName(MobileAppStaticValue.tag9F12, icDecryptedData);
                    tagLengthHx = getActualTagLengthwithTagNameList[1];
                }
                // The helper always yields two characters. This padding therefore only changes the
                // empty text of the absent-tag case, and that text is discarded by the zero-length
                // return.
                if (tagLengthHx.Length < 2)
                {
                    tagLengthHx = "0" + tagLengthHx;
                } 
                // Slot 0 holds the decimal length as text, so Convert.ToInt32 turns it back into
                // the number of value bytes; "16" becomes 16.
                tagLength = Convert.ToInt32(getActualTagLengthwithTagNameList[0]);
            }

            // A zero length, whether passed in or produced above, ends the method with an empty
            // string before any header is built.
            if (tagLength == 0)
            {
                return tagvalue;
            }

            // Unless the length text was read above, the decimal length is left-padded to two
            // characters to build the tag-plus-length header. For example, 9F36 with length 2
            // becomes "9F3602". A length of 100 or more gives three characters.
            if (tagLengthHx.Length == 0 && tagLength < 10)
            {
                tagLengthHx = "0" + tagLength.ToString();
            }
            else if (tagLengthHx.Length == 0)
            {
                // On this path the length is written in decimal, so 12 becomes "12". The three
                // tags handled above take their text from the data instead, where "12" is read as
                // hexadecimal 18.
                tagLengthHx = tagLength.ToString();
            }

            // The header is the tag name followed by the length text. It must appear in the data
            // exactly as built for the lookup below to find the field.
            tagNameLength = tagName + tagLengthHx;

            // This tag is read with a fixed value of 19 bytes, which is 38 characters, whatever
            // length was used in the header. The override comes after the header is built, so the
            // header still reflects the incoming length.
            if (tagName.Equals(MobileAppStaticValue.tag57))
            {
                tagLength = 19;
            }
            // Every header occurrence is replaced with '@', and the pieces after the first are
            // joined. This gives all the text that follows the first header, with later copies of
            // the header removed. The first tagLength*2 characters are the value. For data
            // "9F3602001A9F2701" and tag 9F36 with length 2, the value is "001A" and the result is
            // "9F3602001A".
            if (icDecryptedData.Contains(tagNameLength))
            {
                tagvalue = icDecryptedData.Replace(tagNameLength, "@");
                string[] tagValue = tagvalue.Split('@');

                // The loop starts at 1 because element 0 is the text before the first header.
                // Joining the rest drops every '@', including any that were already in the data.
                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                // The length counts bytes and each byte is two characters, so length 2 takes four
                // characters. Too few remaining characters makes Substring throw
                // ArgumentOutOfRangeException, which is not caught here.
                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;
            }
            else if (!tagName.Equals(MobileAppStaticValue.tag57))
            {
                // When the built header is missing, every tag except the fixed-length one gives an
                // empty result.
                tagvalue = string.Empty;
            }
            else if (icDecryptedData.Contains("5713"))
            {
                // For the fixed-length tag whose built header was not found, these literal
                // tag-plus-length markers are tried in the order written, and the first one
                // present is used. The value is the 38 characters after that marker, prefixed with
                // the header built above rather than with the marker that matched.
                tagvalue = icDecryptedData.Replace("5713", "@");
                string[] tagValue = tagvalue.Split('@');

                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;
            }
            else if (icDecryptedData.Contains("5710"))
            {
                tagvalue = icDecryptedData.Replace("5710", "@");
                string[] tagValue = tagvalue.Split('@');

                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;
            }

            else if (icDecryptedData.Contains("5712"))
            {
                tagvalue = icDecryptedData.Replace("5712", "@");
                string[] tagValue = tagvalue.Split('@');

                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;

            }
            else if (icDecryptedData.Contains("5707"))
            {
                tagvalue = icDecryptedData.Replace("5707", "@");
                string[] tagValue = tagvalue.Split('@');

                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;

            }

            else if (icDecryptedData.Contains("570F"))
            {
                // This is the last marker tried. If it is absent too, no branch runs and tagvalue
                // is still the empty string it started as.
                tagvalue = icDecryptedData.Replace("570F", "@");
                string[] tagValue = tagvalue.Split('@');

                for (int i = 1; i < tagValue.Length; i++)
                {
                    retAmountCPSResp += tagValue[i].ToString();
                }

                retAmountCPSResp = retAmountCPSResp.Substring(0, tagLength * 2);

                tagvalue = tagNameLength + retAmountCPSResp;
            }
            

            return tagvalue;
        }

        /// <summary>
        /// Reads the two characters after the first occurrence of tagName and returns them both
        /// parsed as hexadecimal, as decimal text in slot 0, and unchanged in slot 1. For tag
        /// "9F12" and data "9F120A..." it returns {"10", "0A"}. A missing tag makes indexing [1]
        /// throw IndexOutOfRangeException, and non-hex characters make int.Parse throw
        /// FormatException.
        /// </summary>
        public string[] getActualTagLengthwithTagName(string tagName,string icDecryptedData)
        {
            string[] getActualTagLengthList = new String[2];
            string retTagLength = icDecryptedData.Replace(tagName, "@").ToString().Split('@')[1].ToString().Substring(0, 2);
            getActualTagLengthList[0] = int.Parse(retTagLength, System.Globalization.NumberStyles.HexNumber).ToString();
            getActualTagLengthList[1] = retTagLength;
            return getActualTagLengthList;
        }

        /// <summary>
        /// To find the the tags in the IC decrypted data and tagname and length using delimitters.
        /// </summary>
        /// <param name="icDecryptedData">Returns the IC Decrypted data</param>
        /// <param name="tagName">Get the tag name to find out the value</param>
        /// <returns>Return the tagname with the tagname, length and the values.</returns>
        public string[] getTagValueWithTagName(string icDecryptedData, string tagName)
        {
            string retCPSResp = string.Empty;
            int tagLength = 0;
            // Slot 0 receives the tag, length text and value. Slot 1 receives what preceded the
            // tag in the window, or is empty for four-character tags.
            string[] TagValueWithTagName = new String[2];
            string retAmountCPSResp = string.Empty;
            string afterFoundTLV = string.Empty;
            string afterFoundLengthHx = string.Empty;
            // Holds the first four characters of the data, the same window
            // GetTagNameFromIcDecryptedData inspects. Data shorter than four characters makes
            // Substring throw.
            string tagLengthhx = icDecryptedData.Substring(0, 4);
            // A four-character tag name is handled as if the data starts with it, because removing
            // every occurrence of the tag leaves the length at the front. For data "9F270180" and
            // tag "9F27", the length text is "01", giving 1, and the value is "80". Slot 0 is then
            // "9F270180" and slot 1 is empty.
            if (tagLengthhx.Length == tagName.Length)
            {
                string tagLengthHx = Convert.ToString(icDecryptedData.Replace(tagName, string.Empty).Substring(0, 2));
                tagLength = Int32.Parse(tagLengthHx, System.Globalization.NumberStyles.HexNumber);
                // Replace drops every occurrence of the tag plus its length text, so the value is
                // read from what remains once those are gone.
                retCPSResp = icDecryptedData.Replace(tagName + tagLengthHx, string.Empty).Substring(0, tagLength * 2);
                retAmountCPSResp = tagName + tagLengthHx + retCPSResp;

                TagValueWithTagName[0] = retAmountCPSResp;
                TagValueWithTagName[1] = string.Empty;
            }
            else
            {

                // A shorter tag can sit after other characters in the window. When the window
                // starts with the tag, the marker text "NOTAVAILABLE" is stored instead of a
                // prefix.
                if (tagLengthhx.Substring(0,2).Equals(tagName))
                {
                    afterFoundTLV = "NOTAVAILABLE";
                }
                else
                {
                    // Replace removes every copy of the tag from the window. If the window does
                    // not contain the tag at all, the whole window becomes the prefix.
                    afterFoundTLV = tagLengthhx.Substring(0, 4).Replace(tagName, string.Empty);
                }
               
                // The prefix is removed first, then the first occurrence of the tag, which leaves
                // the length at the front. For data "9F8202AABB" and tag "82", the prefix is "9F",
                // the length text "02" gives 2, and the value is "AABB", so the result is
                // {"8202AABB", "9F"}. When the prefix is the marker text and the data does not
                // contain it, the first RemoveFirst leaves the data unchanged.
                string tagLengthHx = RemoveFirst(RemoveFirst(icDecryptedData, afterFoundTLV), tagName).Substring(0, 2);
                tagLength = Int32.Parse(tagLengthHx, System.Globalization.NumberStyles.HexNumber);
                // The tag and its length text are removed together from the prefix-stripped data,
                // and the next tagLength*2 characters are the value. Too few characters makes
                // Substring throw.
                retCPSResp = RemoveFirst(RemoveFirst(icDecryptedData, afterFoundTLV), tagName + tagLengthHx).Substring(0, tagLength * 2);
                retAmountCPSResp = tagName + tagLengthHx + retCPSResp;

                TagValueWithTagName[0] = retAmountCPSResp;
                // Slot 1 returns the prefix, or the marker text, so the caller can see what stood
                // before the tag in the window.
                TagValueWithTagName[1] = afterFoundTLV;
            }
            return TagValueWithTagName;
        }

        /// <summary>
        /// Removes only the first ordinal occurrence of part, matching characters exactly with no
        /// culture rules, and returns text unchanged when part is absent. Unlike string.Replace,
        /// later occurrences stay in place.
        /// </summary>
        private static string RemoveFirst(string text, string part)
        {
            int index = text.IndexOf(part, StringComparison.Ordinal);
            return index < 0 ? text : text.Remove(index, part.Length);
        }
    }
}
