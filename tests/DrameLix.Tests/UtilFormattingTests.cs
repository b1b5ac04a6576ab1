/*
 * Feeds literal inputs to the static UtilFormatting helpers and compares their results. It covers
 * IBAN and Belgian account checks and conversions, Luhn checks on card and installation numbers,
 * masking and grouping of card numbers, structured references, and amounts written with Belgian
 * separators.
 */
using System;
using DrameLix.Util;
using Xunit;

public class UtilFormattingTests
{
    [Theory]
    [InlineData("BE68539007547034", true)]
    [InlineData("IBAN BE68 5390 0754 7034", true)]
    [InlineData("GB82WEST12345698765432", true)]
    [InlineData("BE69539007547034", false)]
    [InlineData("GB82WEST12345698765433", false)]
    [InlineData("BE68-5390-0754-7034", false)]
    [InlineData("", false)]
    public void IsValidIBAN_ChecksMod97(string iban, bool expected)
    {
        // Grouped input with the IBAN prefix is accepted but dashes are not, and a change to a
        // single digit, in the check digits or the body, is enough to break the mod-97 check.
        Assert.Equal(expected, UtilFormatting.IsValidIBAN(iban));
    }

    // Belgian account numbers: ten digits and a mod-97 check, where remainder 0 is written 97.
    [Theory]
    [InlineData("539007547034", true)]
    [InlineData("539007547035", false)]
    [InlineData("000000009797", true)]
    [InlineData("000000009700", false)]
    [InlineData("53900754703", false)]
    public void IsAccountNumber_ChecksLengthDigitsAndCheckDigits(string bban, bool expected)
    {
        // For 539007547034 the first ten digits 5390075470 leave 34 mod 97, which matches the last
        // two. 0000000097 leaves 0, which is written as 97, so …9797 passes and …9700 fails.
        // Eleven digits fail on length alone.
        Assert.Equal(expected, UtilFormatting.IsAccountNumber(bban));
    }

    [Fact]
    public void AccountNumbers_ConvertBetweenBbanAndBelgianIban()
    {
        // The check digits 68 are derived from the BBAN. Going back drops the BE68 prefix, and the
        // any-format converters accept grouped IBANs and the dashed 3-7-2 BBAN form.
        Assert.Equal("BE68539007547034", UtilFormatting.ConvertBbanToIban("539007547034"));
        Assert.Equal("539007547034", UtilFormatting.ConvertIbantoBban("BE68539007547034"));
        Assert.Equal("539007547034", UtilFormatting.ConvertAnyAccountNumberFormatToBban("BE68 5390 0754 7034"));
        Assert.Equal("BE68539007547034", UtilFormatting.ConvertAnyAccountNumberFormatToIban("539-0075470-34"));
        Assert.Equal("IBAN BE68 5390 0754 7034", UtilFormatting.FormatIBAN("BE68539007547034"));

        // Assert.Throws matches the exact type, so these two must throw Exception itself: one for
        // a BBAN with bad check digits, one for a non-Belgian IBAN. The any-format conversion
        // instead throws FormatException for an IBAN with bad check digits.
        Assert.Throws<Exception>(() => UtilFormatting.ConvertBbanToIban("539007547035"));
        Assert.Throws<Exception>(() => UtilFormatting.ConvertIbantoBban("GB82WEST12345698765432"));
        Assert.Throws<FormatException>(() => UtilFormatting.ConvertAnyAccountNumberFormatToIban("BE69539007547034"));
    }

    [Fact]
    public void IsSelvezoAccountNumber_TakesAGroupedBelgianIban()
    {
        // A grouped Belgian IBAN with spaces is taken as it is, without first converting it.
        Assert.True(UtilFormatting.IsSelvezoAccountNumber("BE53 8912 3456 0053"));
    }

    [Theory]
    [InlineData("4111111111111111", true)]
    [InlineData("4111111111111112", false)]
    [InlineData("4111 1111 1111 1111", false)]
    public void IsValidpan_ChecksLengthDigitsAndLuhn(string pan, bool expected)
    {
        // For 4111111111111111, doubling every second digit from the right gives 8 for the leading
        // 4 and 2 for each of seven 1s, which is 14. The other eight 1s add 8, for a total of 30,
        // a multiple of 10. The spaced form is refused.
        Assert.Equal(expected, UtilFormatting.IsValidpan(pan));
    }

    [Theory]
    [InlineData("79927398713", true)]
    [InlineData("7992-7398-713", true)]
    [InlineData("79927398710", false)]
    [InlineData("7992739871", false)]
    public void IsValidInstallationNumber_ChecksLuhn(string number, bool expected)
    {
        // 79927398713 has a Luhn sum of 70, and dashes are accepted here. Changing the check digit
        // to 0 gives 67, and dropping the last digit gives a sum of 56, so both fail.
        Assert.Equal(expected, UtilFormatting.IsValidInstallationNumber(number));
    }

    [Fact]
    public void CardNumbersAndReferences_AreFormattedForReading()
    {
        // A PAN is grouped by four, and masking keeps the first six and last four digits.
        Assert.Equal("4111 1111 1111 1111", UtilFormatting.FormatPAN("4111111111111111"));
        Assert.Equal("411111XXXXXX1111", UtilFormatting.MaskPan("4111111111111111"));
        Assert.Equal("539-0075470-34 0013", UtilFormatting.FormatCardNumber("5390075470340013"));
        // Only the final digit differs from the accepted number, so the last four digits are
        // checked as well, not just the account part.
        Assert.Throws<Exception>(() => UtilFormatting.FormatCardNumber("5390075470340012"));
        Assert.True(UtilFormatting.IsOGM("+++123/4567/89002+++"));
        // The reference's last two digits 02 equal 1234567890 mod 97, and the twelve digits are
        // written as 3/4/5 between +++ marks.
        Assert.Equal("+++123/4567/89002+++", UtilFormatting.FormatOGM("123456789002"));
    }

    [Theory]
    [InlineData(1234.5, "EUR", false, true, "EUR 1.234,50")]
    [InlineData(-1234.5, "", false, false, "1.234,50")]
    [InlineData(0, "", true, true, "+0,00")]
    public void FormatAmount_UsesBelgianSeparators(decimal amount, string currency, bool showPlus, bool showMinus, string expected)
    {
        // The thousands separator is a dot and the decimal mark a comma, and a currency goes in
        // front with a space. With showMinus false a negative amount loses its sign, and with
        // showPlus true zero gets a plus sign.
        Assert.Equal(expected, UtilFormatting.FormatAmount(amount, currency, showPlus, showMinus));
    }

    [Fact]
    public void FormatAmountMF_ReadsMinorUnits()
    {
        // The argument is in minor units, so -12345 is read as -123,45.
        Assert.Equal("-123,45", UtilFormatting.FormatAmountMF(-12345));
    }
}
