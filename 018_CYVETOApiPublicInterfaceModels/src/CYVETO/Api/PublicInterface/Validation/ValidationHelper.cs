/*
 * Checks that a customer reference is exactly eight digits, using a compiled regex shared by all
 * callers.
 */
using System.Text.RegularExpressions;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Validation
{
    public class ValidationHelper
    {
        private static Regex CustomerRefRegEx = new Regex(@"^\d{8}$", RegexOptions.Compiled);        

        /// <summary>
        /// Anchored at both ends, so "1234567" and "123456789" fail. A null argument makes IsMatch
        /// throw.
        /// </summary>
        public static bool IsValidCustomerReference(string reference)
        {
            return CustomerRefRegEx.IsMatch(reference);
        }        
    }
}
