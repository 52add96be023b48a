using System.Globalization;
using System.Security.Cryptography;
using CalraRa.Converters;
using Xunit;

namespace CalraRa.Tests;

public class CoreRulesTests
{
    [Fact]
    public void DataSecs_RoundTrips_AndRefusesAnotherKey()
    {
        var cipher = DataSecs.EncryptString("user|secret|2026/12/13 10:00:00", DataSecs.ToSecureString("user"));

        Assert.Equal("user|secret|2026/12/13 10:00:00", DataSecs.DecryptString(cipher, DataSecs.ToSecureString("user")));
        Assert.ThrowsAny<CryptographicException>(() => DataSecs.DecryptString(cipher, DataSecs.ToSecureString("other")));
    }

    [Fact]
    public void CurrencyTextConverter_FormatsNumbersAndKeepsOtherText()
    {
        var c = new CurrencyTextConverter();
        Assert.Equal("€5.50", c.Convert(5.5m, typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("€12.00", c.Convert("12", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("free", c.Convert("free", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("", c.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
    }
}
