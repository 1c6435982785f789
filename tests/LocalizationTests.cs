using System.Collections.Generic;
using Go.Installer.Localization;
using Go.Installer.Localization.Dictionary;
using Xunit;

namespace Go.Tests
{
    public class LocalizationTests
    {
        private class PartialDictionary : ILanguageDictionary
        {
            private readonly Dictionary<string, string> texts = new Dictionary<string, string> { { "ScreenResolutionRequired", "At least {0} by {1}." } };

            public string Get(string key) => texts[key];
            public bool Contains(string key) => texts.ContainsKey(key);
        }

        [Fact]
        public void LocalTextIsUsedAndMissingKeysFallBackToKorean()
        {
            var local = LocalizedMessage.Local;
            try
            {
                LocalizedMessage.Local = new LanguageDictionary("en-US");
                Assert.Equal("The screen resolution must be at least 1024x768.", LocalizedMessage.ScreenResolutionRequired(1024, 768));

                LocalizedMessage.Local = new PartialDictionary();
                Assert.Equal("At least 800 by 600.", LocalizedMessage.ScreenResolutionRequired(800, 600));
                Assert.Equal("Windows 7 이상이 필요합니다.", LocalizedMessage.WindowsVersionRequired);
                Assert.Equal("디스크 여유 공간이 2548 MB 이상 필요합니다.", LocalizedMessage.FreeDiskSpaceRequired("2548"));
            }
            finally
            {
                LocalizedMessage.Local = local;
            }
        }
    }
}
