/*
 * Powers of two, so several rules combine in one value with |. PasswordPolicy.Validate sets only
 * the bits from MinLength to SpecialChar, and None means nothing failed.
 */
using System;

namespace ValtaTra.Engage.Portable
{
    /// <summary>
    /// Password rules that can be enforced or failed
    /// </summary>
    [Flags]
    public enum PasswordRules
    {
        None = 0,
        MinLength = 1,
        MaxLength = 2,
        Numeric = 4,
        UpperCase = 8,
        LowerCase = 16,
        SpecialChar = 32,
        CONFIRMPASSWORD_FAIL = 64,
        NONMATCH = 128,
        NOTBLANK = 256,
        SAMEAS_OLD = 512,
        UNKNOWN = 1024
    }
}
