/*
 * Checks that a plain start logs the load line and writes every setting at its default to the
 * config file, and that two frames later the screen lists the Focus Anywhere button.
 */
using System.IO;
using Xunit;

namespace FocusAnywhere.Tests
{
    public class LoadTests : HostTest
    {
        [Fact]
        public void LoadingWritesEveryDefaultAndTheFirstFramesDrawTheIcon()
        {
            Start();
            string screen = Run("frames 2", "screen");

            Assert.Contains("[Info   :Focus Anywhere] Focus Anywhere loaded", Log.ToString());
            string config = File.ReadAllText(ConfigPath);
            foreach (string entry in new[] { "Enabled = true", "MidAir = true", "ShowIcon = true", "DebugLog = false",
                "ShowDesk = true", "ShowPlaced = true", "ShowHands = true", "ShowHeadphones = true", "ShowFloaties = true",
                "ShowEffects = true", "Exceptions = \n", "Added = \n" })
                Assert.Contains(entry, config.Replace("\r", ""));
            Assert.Contains("Button \"Focus Anywhere\"", screen);
        }
    }
}
