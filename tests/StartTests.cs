/*
 * Starting MAIN with no save shows level select with 200 cards, a star total of 0 and the Piece
 * load message in the log.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainShowsLevelSelectWith200Cards()
    {
        using (var host = new Host())
        {
            Assert.True(host.Shows(host.LevelSelect));
            Assert.Equal(200, host.LevelSelect.P容器.childs.OfType<S关卡>().Count());
            Assert.Equal("0", host.LevelSelect.L总星数.Text);
            Assert.Contains("加载Piece完成", host.Log.ToString());
        }
    }
}
