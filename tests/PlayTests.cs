/*
 * Plays levels written by the test: drags slide blocks and record steps, and sliding the main
 * block out wins, saves the time and shows the clear dialog, whose buttons lead on. Reset, the
 * hint replay and home are checked too. Open loads a level by id, and Host.Win drags the main
 * block from Cell(0, 2) to Cell(5, 2).
 */
using System.Linq;
using EntryEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void ADragSlidesABlockAlongItsAxisUpToItsNeighbourAndRecordsTheStep()
    {
        using (var host = new Host())
        {
            Host.WriteStage(150, Host.Puzzle());
            var scene = host.Open(150);
            var blocks = scene.Game.level.Blocks;
            // The row block is horizontal, so a vertical drag leaves it at Y 5.
            host.Drag(Host.Cell(1, 5), Host.Cell(1, 3));
            Assert.Equal(5, blocks[2].Y);
            // The column is dragged to row 4 but stops at Y 2, above the row block on row 5.
            host.Drag(Host.Cell(2, 0), Host.Cell(2, 4));
            Assert.Equal(2, blocks[1].Y);
            // Only the move that changed a position is a step: Index is the block's place in
            // Blocks (1, the column) and Result its new Y (2).
            var step = Assert.Single(scene.Game.level.Steps);
            Assert.Equal(1, step.Index);
            Assert.Equal(2, step.Result);

            // 360 frames at 1/60 s are 6 s of play, so the time has passed 5 s and the extra hint
            // button is visible.
            host.Frames(6 * 60);
            Assert.True(scene.Game.Time.TotalSeconds > 5);
            Assert.True(scene.TB提示提示的提示.Visible);
        }
    }

    [Fact]
    public void SlidingTheMainBlockOutWinsAndSavesTheBestTimeThatANewStartReads()
    {
        using (var host = new Host())
        {
            Host.WriteStage(150, Host.OnlyMain());
            var scene = host.Open(150);
            host.Win();
            Assert.Contains("游戏胜利", host.Log.ToString());
            Assert.True(host.DialogShown);

            // Clearing the list in memory makes the restart read the best time back from the save
            // file.
            SHome.GameList = null;
            host.Restart();
            var log = Assert.Single(SHome.GameList);
            Assert.Equal(150, log._ID);
            Assert.True(log._Time > System.TimeSpan.Zero);
            // The saved time equals the time the level showed at the win.
            Assert.Equal(scene.Game.Time, log._Time);
            Assert.Equal("1", host.LevelSelect.L总星数.Text);
        }
    }

    [Fact]
    public void TheClearDialogOpensTheNextLevelTheSameAgainOrTheLevelSelect()
    {
        using (var host = new Host())
        {
            Host.WriteStage(199, Host.OnlyMain());
            Host.WriteStage(200, Host.OnlyMain());
            host.Open(200);
            host.Win();
            // 200 is the last level, so the clear dialog hides the next button.
            Assert.False(host.Dialog.TB下一关.Visible);
            host.Click(host.Dialog.TB主页);
            Assert.True(host.Shows(host.LevelSelect));

            host.Open(199);
            host.Win();
            Assert.True(host.Dialog.TB下一关.Visible);
            host.Click(host.Dialog.TB下一关);
            Assert.Equal(200, host.Game._ID);
            Assert.True(host.Shows(host.Game));

            host.Win();
            // After a win, A closes the dialog and restarts the same level with the main block
            // back at X 0.
            host.Key(PCKeys.A);
            Assert.False(host.DialogShown);
            Assert.Equal(200, host.Game._ID);
            Assert.Equal(0, host.Game.Game.level.Main.X);
        }
    }

    [Fact]
    public void ResetPutsTheStartLayoutBack()
    {
        using (var host = new Host())
        {
            Host.WriteStage(150, Host.Puzzle());
            var scene = host.Open(150);
            host.Drag(Host.Cell(2, 0), Host.Cell(2, 4));
            // Reset puts the column back at Y 0 and drops its step.
            host.Click(scene.TB重置);
            Assert.Equal(0, scene.Game.level.Blocks[1].Y);
            Assert.Empty(scene.Game.level.Steps);
        }
    }

    [Fact]
    public void TheHintReplaysTheRecordedStepsToTheWinOrSaysThereAreNone()
    {
        using (var host = new Host())
        {
            Host.WriteStage(151, Host.OnlyMain());
            host.Click(host.Open(151).TB提示);
            Assert.Contains("当前关卡没有提示", host.Log.ToString());

            var level = Host.Puzzle();
            // The steps are listed in an order that works: the row block (2) to X 0 frees column 2
            // below row 4, the column (1) to Y 3 clears row 2, and the main block (0) to X 5 wins.
            level.Steps.Add(new Step { Index = 2, Result = 0 });
            level.Steps.Add(new Step { Index = 1, Result = 3 });
            level.Steps.Add(new Step { Index = 0, Result = 5 });
            Host.WriteStage(150, level);
            var scene = host.Open(150);
            host.Click(scene.TB提示);
            // 120 frames give the replay two seconds for all three moves.
            host.Frames(120);
            // Positions are read along each block's axis: main X, column Y, row X.
            Assert.Equal(new[] { 5, 3, 0 }, scene.Game.level.Blocks.Select(b => b.IsVerticle ? b.Y : b.X));
            Assert.Contains("游戏胜利", host.Log.ToString());
            Assert.True(host.DialogShown);
        }
    }

    [Fact]
    public void HomeGoesToTheLevelSelectScrolledToThisLevel()
    {
        using (var host = new Host(1))
        {
            var scene = host.Open(150);
            host.Click(scene.TB首页);
            Assert.True(host.Shows(host.LevelSelect));
            // Host(1) clears only level 1, so the card for 150 is in view because of the return
            // from that level.
            Assert.True(host.Card(150).ViewClip.Intersects(host.LevelSelect.P容器.ViewClip));
        }
    }
}
