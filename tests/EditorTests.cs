/*
 * Drives the level editor through Host: Ctrl+A and Ctrl+S make and save a board, left drags over
 * empty cells add blocks, and right clicks remove them. A win on an opened level writes its steps
 * into the stage file, and a click on the timer label empties them. Each test writes the stage
 * files it needs and reads them back with Host.ReadStage.
 */
using System.IO;
using EntryEngine;
using Xunit;

public class EditorTests
{
    [Fact]
    public void CtrlSSavesTheBoardThatTheLevelThenOpensFromAndCtrlAStartsABlankOne()
    {
        using (var host = new Host())
        {
            var scene = host.Open(150);
            host.Key(PCKeys.A, ctrl: true);
            // Ctrl+A leaves a single block on the board.
            Assert.Single(scene.Game.level.Blocks);
            host.Key(PCKeys.S, ctrl: true);
            Assert.Contains("保存：关卡150", host.Log.ToString());

            // Opening 151 and then 150 again reloads 150 from its file, so the single block seen
            // afterwards comes from the Ctrl+S save.
            host.Open(151);
            host.Open(150);
            Assert.Single(scene.Game.level.Blocks);
            Assert.Single(Host.ReadStage(150).Blocks);
        }
    }

    [Fact]
    public void ADragOverEmptyCellsAddsABlockUnlessItOverlapsOrLeavesTheBoardAndARightClickRemovesOne()
    {
        using (var host = new Host())
        {
            Host.WriteStage(150, Host.OnlyMain());
            var blocks = host.Open(150).Game.level.Blocks;
            // OnlyMain fills row 2 at columns 0 and 1, so column 3 rows 0 to 2 is empty and the
            // drag makes a vertical block of weight 3.
            host.Drag(Host.Cell(3, 0), Host.Cell(3, 2));
            var added = Assert.Single(blocks, b => !b.IsMain);
            Assert.True(added.IsVerticle);
            Assert.Equal(3, added.Weight);

            // Row 1 through column 4 crosses the block just added at (3, 1), and column 6 lies off
            // the 0 to 5 board, so neither drag adds a block.
            host.Drag(Host.Cell(2, 1), Host.Cell(4, 1));
            host.Drag(Host.Cell(5, 4), Host.Cell(6, 4));
            Assert.Equal(2, blocks.Count);
            Assert.Contains("该位置不能创建方块", host.Log.ToString());

            // The right click on the main block leaves it in place, and the one on (3, 1) removes
            // the added block.
            host.RightClick(Host.Cell(0, 2));
            host.RightClick(Host.Cell(3, 1));
            Assert.True(Assert.Single(blocks).IsMain);
        }
    }

    [Fact]
    public void WinningASavedLevelStoresItsStepsAndATimerClickClearsThem()
    {
        using (var host = new Host())
        {
            Host.WriteStage(150, Host.Puzzle());
            host.Open(150);
            // The row block slides to X 0 and the column drops to Y 3, clearing row 2; with the
            // main block's move in Win that makes 3 steps.
            host.Drag(Host.Cell(1, 5), Host.Cell(0, 5));
            host.Drag(Host.Cell(2, 0), Host.Cell(2, 3));
            host.Win();
            Assert.Contains("保存过关步骤：3步", host.Log.ToString());
            Assert.Equal(3, Host.ReadStage(150).Steps.Count);

            // A without Ctrl closes the clear dialog, as in PlayTests, before the timer label is
            // clicked.
            host.Key(PCKeys.A);
            host.Click(host.Game.L经过时间);
            Assert.Contains("清空步骤", host.Log.ToString());
            Assert.Empty(Host.ReadStage(150).Steps);
        }
    }
}
