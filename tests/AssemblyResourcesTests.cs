using System;
using Xunit;

namespace App.Resources.Tests
{
    public class AssemblyResourcesTests
    {
        [Fact]
        public void CheckMarkerFindsTheByteThatTheTableEntryPointsAt()
        {
            // The entry at offset 0 is 60; the assembly file holds 128 there.
            Assert.True(AssemblyResources.CheckMarker(0));
        }

        [Theory]
        [InlineData(4)]   // the entry is 0, and the file starts with 'M', not 128
        [InlineData(100)] // outside the table, so the index stays 0
        public void CheckMarkerAnswersFalseWhenTheIndexedByteIsNot128(int offset)
        {
            Assert.False(AssemblyResources.CheckMarker(offset));
        }

        [Fact]
        public void DecodeBase64ReadsUtf16LittleEndian()
        {
            Assert.Equal("Hi", AssemblyResources.DecodeBase64("SABpAA=="));
        }

        [Fact]
        public void DecodeBase64ThrowsOnInvalidInput()
        {
            Assert.Throws<FormatException>(() => AssemblyResources.DecodeBase64("not base64"));
        }
    }
}
