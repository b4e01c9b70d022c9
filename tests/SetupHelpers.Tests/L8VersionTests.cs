/*
 * Reads L8Version's four version strings from the native library: Version5 must split into five
 * dot-separated parts, and the other three must not be empty.
 */
using Xunit;

namespace SetupHelpers.Tests
{
    public class L8VersionTests
    {
        [Fact]
        public void ReadsTheFourVersionsFromTheNativeLibrary()
        {
            Assert.Equal(5, L8Version.L8Version.Version5.Split('.').Length);
            Assert.NotEmpty(L8Version.L8Version.Version4);
            Assert.NotEmpty(L8Version.L8Version.VersionUser);
            Assert.NotEmpty(L8Version.L8Version.VersionProductDevel);
        }
    }
}
