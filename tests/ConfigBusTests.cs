/*
 * Writes typed values through ConfigBus.setParameter and reads them back with getParameter, where
 * the default argument fixes the returned type and comes back for an unknown or blank name.
 */
using System.Globalization;
using System.Threading;
using telrara.Buses;
using Xunit;

public class ConfigBusTests
{
    [Fact]
    public void ValuesSetComeBackTypedFromTheSettingsFile()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // Under ru-RU the decimal separator is a comma, yet 1.25 must still come back as 1.25; the
        // caller's culture is restored in finally so later tests see it unchanged.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            ConfigBus.setParameter("Test.Scale", 1.25);
            ConfigBus.setParameter("Test.Minutes", 15);
            ConfigBus.setParameter("Test.Enabled", false);
            // The path holds Cyrillic letters, backslashes and an equals sign, and must come back
            // unchanged.
            ConfigBus.setParameter("Test.LastFileName", @"C:\Проекты\a=b.xml");

            Assert.Equal(1.25, ConfigBus.getParameter("Test.Scale", 0.0));
            Assert.Equal(15, ConfigBus.getParameter("Test.Minutes", 0));
            Assert.False(ConfigBus.getParameter("Test.Enabled", true));
            Assert.Equal(@"C:\Проекты\a=b.xml", ConfigBus.getParameter("Test.LastFileName", ""));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void MissingOrBlankNameGivesTheDefault()
    {
        Assert.Equal(10, ConfigBus.getParameter("Test.NeverSet", 10));
        Assert.True(ConfigBus.getParameter("", true));
    }
}
