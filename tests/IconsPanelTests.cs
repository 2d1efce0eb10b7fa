/*
 * Tests the icons panel, the translation fallback and a null-tolerant string search. Enabling the
 * panel fills one row per listed name with translated text and icons, without showing the
 * template. Closing it leaves nothing to show. A key with no translation comes back unchanged.
 */
using System;
using PC.GameEvents;
using Xunit;

namespace Tests
{
    public class IconsPanelTests
    {
        [Fact]
        public void EnablingFillsEveryListWithTranslatedNamesAndIconsAndCloseUnloads()
        {
            var run = new SceneRun("UIIcons");
            string shown = run.Run("show");
            foreach (string name in new[] { "Wood", "Stone", "Food", "Hungry", "Hidden disease", "Curfew", "Rationing", "Sawmill", "Irrigation", "Token of Hope" })
                Assert.Contains($"text \"{name}\"", shown);
            Assert.Contains("Icon  image icon_hope", shown);
            Assert.DoesNotContain("Template", shown);
            // Ten cloned rows, one for each name checked above.
            Assert.Equal(10, shown.Split("Row(Clone)").Length - 1);

            // After Close the host shows nothing, so the panel's scene is gone.
            Assert.Empty(run.Run("click Canvas/IconsPanel/CloseButton", "show"));
        }

        [Fact]
        public void KeyWithoutTranslationIsShownAsItIs()
        {
            new SceneRun("UIIcons");
            Assert.Equal("no_such_key", PC.Extensions.PCLocalizationExtensions.GetTranslationFromId("no_such_key"));
        }

        [Fact]
        public void ContainsComparesWithTheGivenRuleAndIsFalseForNull()
        {
            // The match follows the given comparison: it ignores case only with OrdinalIgnoreCase.
            Assert.True(StringExtensions.Contains("Event_Fire", "fire", StringComparison.OrdinalIgnoreCase));
            Assert.False(StringExtensions.Contains("Event_Fire", "fire", StringComparison.Ordinal));
            Assert.False(StringExtensions.Contains(null, "x", StringComparison.Ordinal));
        }
    }
}
