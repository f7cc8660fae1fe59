/*
 * Drives the level select screen: stars and the star total from the save file, which card stays
 * locked, taps and drags on the card panel, the sound switch and the random challenge. Each test
 * starts Host with the cleared ids it needs.
 */
using System.IO;
using System.Linq;
using EntryEngine;
using Xunit;

public class LevelSelectTests
{
    [Fact]
    public void ClearedLevelsAreStarredAndCountedAndTheNextIsUnlockedInView()
    {
        // Levels 1 to 20 are saved as cleared.
        using (var host = new Host(Enumerable.Range(1, 20).ToArray()))
        {
            Assert.True(host.Card(20).CB星星.Checked);
            Assert.False(host.Card(21).CB星星.Checked);
            Assert.Equal("20", host.LevelSelect.L总星数.Text);
            // Card 21, next after the last cleared, hides its video button while card 22 still
            // shows one, and the panel opens scrolled so card 21 is in view.
            Assert.False(host.Card(21).TB看视频.Visible);
            Assert.True(host.Card(22).TB看视频.Visible);
            Assert.True(host.Card(21).ViewClip.Intersects(host.LevelSelect.P容器.ViewClip));
        }
    }

    [Fact]
    public void ABrokenSaveFileGivesAnEmptyProgress()
    {
        using (var host = new Host(1))
        {
            // Three bytes that do not form a save make the next start read an empty list.
            File.WriteAllBytes(SHome._GameFile, new byte[] { 9, 9, 9 });
            host.Restart();
            Assert.Empty(SHome.GameList);
            Assert.Equal("0", host.LevelSelect.L总星数.Text);
        }
    }

    [Fact]
    public void ATapOnACardOpensThatLevel()
    {
        using (var host = new Host())
        {
            host.Click(host.Card(2));
            host.Frames(5);
            Assert.True(host.Shows(host.Game));
            Assert.Equal(2, host.Game._ID);
            Assert.Contains("关卡2", host.Log.ToString());
        }
    }

    [Fact]
    public void ADragScrollsWithinTheContentAndOpensNoLevel()
    {
        using (var host = new Host())
        {
            var panel = host.LevelSelect.P容器;
            var end = panel.OffsetY;
            // Dragging down 300 pixels lowers OffsetY by 300 and, being a drag, opens no level.
            host.Drag(new VECTOR2(450, 900), new VECTOR2(450, 1200));
            Assert.Equal(end - 300, panel.OffsetY);
            Assert.True(host.Shows(host.LevelSelect));
            // The 600 pixel drag back up ends at the starting offset, not 300 past it, so the
            // panel stops at its end.
            host.Drag(new VECTOR2(450, 1200), new VECTOR2(450, 600));
            Assert.Equal(end, panel.OffsetY);
        }
    }

    [Fact]
    public void TheSoundSwitchMutesAndUnmutes()
    {
        using (var host = new Host())
        {
            // The Host constructor unmutes, so the first click mutes.
            host.Click(host.LevelSelect.CB音效);
            Assert.True(__AUDIO.Mute);
            host.Click(host.LevelSelect.CB音效);
            Assert.False(__AUDIO.Mute);
        }
    }

    [Fact]
    public void RandomChallengeOpensTheUnclearedLevelFrom100To200()
    {
        // Range(100, 101) gives ids 100 to 200; leaving out 150 makes it the only uncleared one,
        // so the pick is certain.
        using (var host = new Host(Enumerable.Range(100, 101).Where(id => id != 150).ToArray()))
        {
            host.Click(host.LevelSelect.TB随机挑战);
            host.Frames(5);
            Assert.True(host.Shows(host.Game));
            Assert.Equal(150, host.Game._ID);
        }
    }
}
