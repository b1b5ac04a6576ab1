/*
 * Checks PasswordPolicy in two ways: through the static Validate, which reports the failed rules
 * through an out value, and through a policy instance set to a single rule. The result is a
 * PasswordRules flag set in which None means the password was accepted.
 */
using ValtaTra.Engage.Portable;
using Xunit;
using static ValtaTra.Engage.Portable.PasswordRules;

public class PasswordPolicyTests
{
    // The change-password page's call: default policy (upper case and digit), length 8 to 50.
    [Theory]
    [InlineData("A1", 7, MinLength)]
    [InlineData("A1", 8, None)]
    [InlineData("A1", 50, None)]
    [InlineData("A1", 51, MaxLength)]
    [InlineData("", 8, UpperCase | Numeric)]
    public void DefaultPolicy_LengthAndRequiredCharacters(string start, int length, PasswordRules expected)
    {
        // PadRight fills up to the target length with lowercase a, so "A1" covers both required
        // kinds. An empty start padded to 8 lacks both, and the two flags are reported together.
        Assert.Equal(expected == None, PasswordPolicy.Validate(start.PadRight(length, 'a'), out var failed));
        Assert.Equal(expected, failed);
    }

    [Theory]
    [InlineData(UpperCase, "abcdefgH", true)]
    [InlineData(UpperCase, "abcdefgh", false)]
    [InlineData(LowerCase, "ABCDEFGh", true)]
    [InlineData(LowerCase, "ABCDEFGH", false)]
    [InlineData(Numeric, "abcdefg1", true)]
    [InlineData(Numeric, "abcdefgh", false)]
    [InlineData(SpecialChar, "abcdefg!", true)]
    [InlineData(SpecialChar, "abcd_.ef", false)]
    public void EachRule_AcceptsOrRefuses(PasswordRules rule, string password, bool accepted)
    {
        var policy = new PasswordPolicy { PasswordRules = rule };
        // The instance Validate returns the failed flags, and underscore and dot do not count as
        // special characters.
        Assert.Equal(accepted ? None : rule, policy.Validate(password));
    }
}
