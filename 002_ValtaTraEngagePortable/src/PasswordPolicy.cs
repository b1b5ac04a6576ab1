/*
 * Checks a password against length limits and character-class rules, and returns every failed rule
 * as one combined PasswordRules value. The limits and minimum counts are static fields with no
 * setters, shared by all instances. Only the PasswordRules property differs per instance, and it
 * picks which character-class checks run. The static Validate uses a new default instance, so it
 * always checks upper case and numeric.
 */
using System;

namespace ValtaTra.Engage.Portable
{
    public class PasswordPolicy
    {

        #region :: Properties ::
        /// <summary>
        /// The length checks run whatever this holds; only the four character-class bits are read.
        /// </summary>
        public PasswordRules PasswordRules { get; set; } = PasswordRules.UpperCase | PasswordRules.Numeric;
        public int MinLength
        {
            get { return _minimumLength; }
        }

        public int MaxLength
        {
            get { return _maximumLength; }
        }

        #endregion

        private static int _minimumLength = 8;
        private static int _maximumLength = 50;
        /// <summary>
        /// Each count is a minimum number of matching characters.
        /// </summary>
        private static int _lowerCaseLength = 1;
        private static int _upperCaseLength = 1;
        private static int _specialCharLength = 1;
        private static int _numericLength = 1;



        /// <summary>
        /// Validate password
        /// </summary>
        public static bool Validate(string password, out PasswordRules failedRules)
        {

            PasswordPolicy pwdPolicy = new PasswordPolicy();
            failedRules = pwdPolicy.Validate(password);

            // True only when no failure bit is set.
            return failedRules == PasswordRules.None;
        }


        /// <summary>
        /// Validate a password against the policy and return the list of rules that it fails
        /// </summary>
        public PasswordRules Validate(string password)
        {

            // All checks run, so every failure is collected; password must not be null, as its
            // Length is read first.
            PasswordRules failedRules = PasswordRules.None;


            if (password.Length < _minimumLength) failedRules |= PasswordRules.MinLength;
            if (password.Length > _maximumLength) failedRules |= PasswordRules.MaxLength;

            // Convert.ToBoolean is true for a non-zero masked value. With the defaults, "abcdefg1"
            // has length 8 and a digit but no capital, giving UpperCase (8).
            if (Convert.ToBoolean(PasswordRules & PasswordRules.UpperCase) && UpperCaseCount(password) < _upperCaseLength)
            {
                failedRules |= PasswordRules.UpperCase;
            }

            if (Convert.ToBoolean(this.PasswordRules & PasswordRules.LowerCase) && LowerCaseCount(password) < _lowerCaseLength)
            {
                failedRules |= PasswordRules.LowerCase;
            }

            if (Convert.ToBoolean(this.PasswordRules & PasswordRules.Numeric) && NumericCount(password) < _numericLength)
            {
                failedRules |= PasswordRules.Numeric;
            }

            if (Convert.ToBoolean(PasswordRules & PasswordRules.SpecialChar) && SpecialCharCount(password) < _specialCharLength)
            {
                failedRules |= PasswordRules.SpecialChar;
            }
            return failedRules;
        }

        /// <summary>
        /// How many upper case characters are in a string
        /// </summary>
        static int UpperCaseCount(string Password)
        {
            return System.Text.RegularExpressions.Regex.Matches(Password, "[A-Z]").Count;
        }

        /// <summary>
        /// How may lower case characters are in a string
        /// </summary>
        static int LowerCaseCount(string Password)
        {
            return System.Text.RegularExpressions.Regex.Matches(Password, "[a-z]").Count;
        }

        /// <summary>
        /// How many numerics are in a string
        /// </summary>
        static int NumericCount(string Password)
        {
            return System.Text.RegularExpressions.Regex.Matches(Password, "[0-9]").Count;
        }


        /// <summary>
        /// how many special characters are in a string
        /// </summary>
        static int SpecialCharCount(string Password)
        {
            // Counts anything but ASCII letters, digits, dot and underscore, so a space counts as
            // special and a dot does not.
            return System.Text.RegularExpressions.Regex.Matches(Password, @"[^0-9a-zA-Z\._]").Count;
        }

    }
}
