using Xunit;

public class SaveEncodingTests
{
    [Fact]
    public void IntEncryptKeepsAnAmountThroughAddAndSub()
    {
        var coins = new cIntEncrypt();
        coins.f_SetStringValue(coins.f_ConvertIntToString(1234));
        coins.f_AddValue(66);
        coins.f_SubValue(300);
        Assert.Equal(1000, coins.m_Value);
    }

    [Fact]
    public void StringCipherRoundTripsTheSaveText()
    {
        using (var cipher = new StringCipher())
        {
            string saved = "{\"gold\":100,\"name\":\"player\"}";
            string hidden = cipher.Encrypt(saved);
            Assert.NotEqual(saved, hidden);
            Assert.Equal(saved, cipher.Decrypt(hidden));
        }
    }
}
