/*
 * Checks that CCommonFunctions.TryStrToDouble accepts either decimal separator and rejects text
 * with a unit suffix, and that AlphanumericStringComparer sorts names in natural order.
 */
using System.Collections.Generic;
using telrara.Common;
using Xunit;

public class CommonFunctionsTests
{
    [Theory]
    [InlineData("12,5")]
    [InlineData("12.5")]
    public void DecimalCommaAndPointBothParse(string text)
    {
        Assert.True(CCommonFunctions.TryStrToDouble(text, out double value));
        Assert.Equal(12.5, value);
    }

    [Fact]
    public void TextThatIsNoNumberFailsAndGivesZero()
    {
        // A trailing unit makes the whole text fail, and the out value is then expected to be 0.
        Assert.False(CCommonFunctions.TryStrToDouble("12,5 м", out double value));
        Assert.Equal(0, value);
    }

    [Fact]
    public void NaturalOrderComparesDigitRunsAsNumbersAndPutsNullFirst()
    {
        // Item10 must follow Item2 because digit runs compare as numbers (2 < 10), though '1'
        // sorts before '2' as a character.
        var names = new List<string> { "Item10", "Item2", null, "Item1" };
        names.Sort(new AlphanumericStringComparer());
        Assert.Equal(new[] { null, "Item1", "Item2", "Item10" }, names);
    }
}
