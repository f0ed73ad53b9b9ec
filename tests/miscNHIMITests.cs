using miscCDC;
using Xunit;

public class miscNHIMITests
{
    [Fact]
    public void EncodeTo64_GivesBase64OfAsciiBytes()
    {
        Assert.Equal("SElWRFI=", new miscNHIMI().EncodeTo64("HIVDR"));
        Assert.Equal("", new miscNHIMI().EncodeTo64(""));
    }
}
