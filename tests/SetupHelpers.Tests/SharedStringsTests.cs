/*
 * Checks the generated string resources: they offer well over 1800 public static string properties
 * and every one yields text, a format string fills both of its placeholders, and the localization
 * manager returns the same texts under the raw resource keys.
 */
using System.Linq;
using System.Reflection;
using SharedStrings;
using Xunit;

namespace SetupHelpers.Tests
{
    public class SharedStringsTests
    {
        [Fact]
        public void EveryPropertyFindsItsText()
        {
            var properties = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)).ToList();
            Assert.True(properties.Count > 1800);
            Assert.Empty(properties.Where(p => string.IsNullOrEmpty((string)p.GetValue(null))).Select(p => p.Name));
            Assert.Equal("Ana Horvat is calling", string.Format(Resources.UserCalling, "Ana", "Horvat"));
        }

        [Fact]
        public void LocalizationManagerGivesTheSameTexts()
        {
            // The raw key keeps the characters that the property name replaces with underscores.
            Assert.Equal(Resources.ConfigurationEditor_PatternDesc_NUMERALS_ONLY_AND___, LocalizationResourceManager.Manager.GetString("ConfigurationEditor_PatternDesc_NUMERALS_ONLY_AND#+*"));
            Assert.Equal(Resources.ExceededMaxTime, LocalizationResourceManager.Manager.GetString("ExceededMaxTime"));
        }
    }
}
