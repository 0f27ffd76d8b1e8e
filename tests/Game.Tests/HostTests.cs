using Xunit;

namespace Game.Tests
{
    public class HostTests : GameTest
    {
        [Fact]
        public void The_menu_shows_the_saved_ruby_and_quit_keeps_the_progress_for_the_next_start()
        {
            Pref("Normal_TutorialHandKey", "1");
            var host = StartHost(10);
            string ruby = TextOf("MenuRubyText");
            Assert.Contains(Log, line => line.StartsWith("Claim reward"));
            Assert.True(host.Execute("quit") == false);

            Log.Clear();
            StartHost(10);
            Assert.Equal(ruby, TextOf("MenuRubyText"));
            Assert.DoesNotContain(Log, line => line.StartsWith("Claim reward"));
        }
    }
}
