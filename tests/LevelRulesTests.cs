/*
 * Checks Level rules without the UI on the Host.Puzzle layout: how far GetMobile lets a block
 * slide, where TryHit finds overlap, what Clone copies, and that levels from _BUILDER.Build keep
 * the board rules.
 */
using System;
using System.Linq;
using Xunit;

public class LevelRulesTests
{
    [Fact]
    public void ABlockReachesAlongItsAxisUpToItsNeighboursAndTheBoard()
    {
        var level = Host.Puzzle();
        Block main = level.Blocks[0], column = level.Blocks[1], row = level.Blocks[2];
        int x, y;
        // The column covers rows 0 to 2 and the row block sits on row 5 at columns 1 and 2, so
        // going down stops at Y 2, filling rows 2 to 4.
        level.GetMobile(EMove.DOWN, column, out x, out y);
        Assert.Equal(2, y);
        // The column at X 2 covers row 2, so the main block at X 0 cannot move right.
        level.GetMobile(EMove.RIGHT, main, out x, out y);
        Assert.Equal(0, x);
        // With nothing to its right, the row block stops at X 4, where 4 + 2 reaches the board
        // width of 6.
        level.GetMobile(EMove.RIGHT, row, out x, out y);
        Assert.Equal(4, x);
        // Moves across a block's axis throw.
        Assert.Throws<InvalidOperationException>(() => level.GetMobile(EMove.LEFT, column, out x, out y));
        Assert.Throws<InvalidOperationException>(() => level.GetMobile(EMove.UP, row, out x, out y));

        level.Blocks.Remove(column);
        level.GetMobile(EMove.RIGHT, main, out x, out y);
        // With the column gone, the main block reaches X 5, one cell past where the row block
        // stops.
        Assert.Equal(5, x);
    }

    [Fact]
    public void BlocksHitOnlyWhereTheyOverlap()
    {
        var level = Host.Puzzle();
        // Column 3 rows 0 and 1 touch nothing, while row 1 columns 1 and 2 meet the column at (2,
        // 1).
        Assert.False(level.TryHit(new Block { IsVerticle = true, Weight = 2, X = 3, Y = 0 }));
        Assert.True(level.TryHit(new Block { Weight = 2, X = 1, Y = 1 }));
    }

    [Fact]
    public void ACloneCopiesTheBlocksButNotTheSteps()
    {
        var level = Host.Puzzle();
        level.Steps.Add(new Step { Index = 1, Result = 3 });
        var clone = level.Clone();
        Assert.Equal(level.Blocks.Select(b => b.ToString()), clone.Blocks.Select(b => b.ToString()));
        // Changing the clone leaves the original unchanged, so the blocks are copies.
        clone.Blocks[1].Y = 3;
        Assert.Equal(0, level.Blocks[1].Y);
        Assert.Empty(clone.Steps);
    }

    [Fact]
    public void GeneratedLevelsHoldTogether()
    {
        for (int i = 0; i < 50; i++)
        {
            var level = _BUILDER.Build();
            Assert.True(level.Main.IsMain && !level.Main.IsVerticle && level.Main.Y == 2);
            foreach (var block in level.Blocks)
            {
                Assert.InRange(block.Weight, 2, 3);
                Assert.True(block.X >= 0 && block.Y >= 0 && (block.IsVerticle ? block.Y : block.X) + block.Weight <= 6, block.ToString());
                // TryHit on a block already in the level is false, so a block does not hit itself.
                Assert.False(level.TryHit(block), block.ToString());
                // No block other than the main one lies horizontally on row 2.
                Assert.True(block.IsMain || block.IsVerticle || block.Y != 2, block.ToString());
            }
        }
    }
}
