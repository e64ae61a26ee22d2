using CyvoVik.XForms.Data;
using Xunit;

namespace CyvoVik.XForms.Tests.Droid
{
    /// <summary>
    /// The company card's InfoExtra fields, as the API stand-in encodes them, are decoded by CyvoVik.XForms.Data's
    /// BaseService.DecodeField through CyvoVik.XForms.Droid's CryptographyService.
    /// </summary>
    [Collection("App")]
    public class CryptographyServiceTests
    {
        class Decoder : BaseService
        {
            public static string Decode(string value) => DecodeField(value);
        }

        [Theory]
        [InlineData("B12345678")]
        [InlineData("Calle Núñez de Balboa, 35")]
        [InlineData("MADRID28")]
        public void WhatTheServerEncodesIsDecoded(string field)
        {
            Assert.Equal(field, Decoder.Decode(ApiServer.Formats.Encode(field)));
        }

        [Fact]
        public void AFieldThatIsNotEncodedIsKeptAsSent()
        {
            Assert.Equal("B-12345678", Decoder.Decode("B-12345678"));
        }
    }
}
