/*
 * Randomly builds a sliding-block level by growing it outward from a horizontal main block on row
 * 2. Build keeps a selected block, asks BuildNewBlock for candidate blocks placed on the cells
 * that block can move through, adds one at random, and then selects the new block. When no
 * candidate exists, it picks an existing block that TryMove gives a non-empty Mobile list against
 * the selected block's path, and carries on from there. Generation stops when no such block exists
 * or after five of these dead ends.
 */
using EntryEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 生成关卡
/// </summary>
public static class _BUILDER
{
    /// <summary>
    /// 随机生成
    /// </summary>
    /// <returns></returns>
    public static Level Build()
    {
        Level build = new Level();

        //先生成主方块
        build.Blocks.Add(new Block()
        {
            IsMain = true,
            IsVerticle = false,
            Weight = 2,
            X = _RANDOM.Next(0, 4),
            Y = 2
        });
        // The main block's Mobile values run from its right-hand cell up to column 4; for example,
        // X = 1 with Weight 2 gives [2, 3, 4].
        build.Blocks[build.Blocks.Count - 1].Mobile = new List<int>();
        for (int i = build.Blocks[0].X + build.Blocks[0].Weight - 1; i < 5; i++)
            build.Blocks[0].Mobile.Add(i);//这是主方块向右边的路径

        // Index into build.Blocks of the block being extended; it starts at the main block.
        int select = 0;
        Stack<Step> steps = new Stack<Step>();
        Step step = new Step()
        {
            Index = 0,
            Result = 5
        };
        steps.Push(step);

        List<Block> news = new List<Block>();
        List<int> haves = new List<int>();

        // Counts down once per dead end, so at most five dead ends are tolerated before the loop
        // ends.
        int emCount = 5;

        while (true)
        {
            news.Clear();
            haves.Clear();
            Block selectBlock = build.Blocks[select];
            //这里是新生成一个方块
            step = new Step() { Index = select };//这个索引以及结果都不准确

            #region 生成方块放在当前方块可以到达的空间

            // A vertical block moves within its column, so each path value j is a row; a
            // horizontal block moves within its row, so j is a column.
            if (selectBlock.IsVerticle)
            {
                foreach (int i in selectBlock.Mobile)
                {
                    int j = selectBlock.GetMobilePath(i);
                    news.AddRange(BuildNewBlock(build, false, selectBlock.X, j, selectBlock));
                    news.AddRange(BuildNewBlock(build, true, selectBlock.X, j, selectBlock));
                }
            }
            else
            {
                foreach (int i in selectBlock.Mobile)
                {
                    int j = selectBlock.GetMobilePath(i);
                    news.AddRange(BuildNewBlock(build, false, j, selectBlock.Y, selectBlock));
                    news.AddRange(BuildNewBlock(build, true, j, selectBlock.Y, selectBlock));
                }
            }

            #endregion

            // Dead end: no new block fits on any cell of the selected block's path.
            if (news.Count == 0)
            {
                foreach (int i in selectBlock.Mobile)
                {
                    //以上所有步骤都是在这个循环是恒定不变的
                    //就是将当前方块无论能走的路线上放置一个边界

                    for (int j = 0; j < build.Blocks.Count; j++)
                    {
                        Block c = build.Blocks[j];
                        if (c == selectBlock)//自己不包括在内
                            continue;

                        if (selectBlock.IsVerticle)
                        {
                            // Each other block is tried against every path cell, and its index is
                            // recorded after each call that leaves c.Mobile non-empty. The same
                            // index can therefore appear several times in haves, which weights the
                            // random pick.
                            build.TryMove(c, selectBlock.X, selectBlock.GetMobilePath(i), true, c.Mobile);
                        }
                        else
                        {
                            build.TryMove(c, selectBlock.GetMobilePath(i), selectBlock.Y, true, c.Mobile);
                        }

                        if (c.Mobile.Count > 0)
                        {
                            haves.Add(j);
                        }
                    }
                }
                //只有有漏洞才可以继续
                if (haves.Count == 0)
                {
                    _LOG.Debug("生成关卡！步骤{0}，方块{1}", steps.Count, build.Blocks.Count);
                    break;
                }

                select = Utility.RandomItem(haves);
                emCount--;
                if (emCount <= 0)
                    break;
            }
            else
            {
                // Set before the Add, so select becomes the index of the block about to be
                // appended.
                select = build.Blocks.Count;
                Block next = Utility.RandomItem(news);
                build.Blocks.Add(next);
            }

            // The stack is read only through its Count, which is reported in the log.
            steps.Push(step);
        }//以上是第一步

        return build;
    }
    /// <summary>
    /// 枚举出所有有漏洞的新方块
    /// </summary>
    /// <param name="build"></param>
    /// <param name="isVerticle"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="c"></param>
    /// <returns></returns>
    private static IEnumerable<Block> BuildNewBlock(Level build, bool isVerticle, int x, int y, Block c)
    {
        // Horizontal candidates are never placed on row 2, the main block's row.
        if (!isVerticle && y == 2)
            yield break;

        // This length-2 probe is only used to ask GetMobile for the free range around (x, y).
        Block block = new Block()
        {
            Weight = 2,
            X = x,
            Y = y,
            IsVerticle = isVerticle
        };

        int leftUp, left, rightDown, right, other;

        if (isVerticle)
        {
            //纵块不能向左右移动，所以总会找到左右两个边界
            build.GetMobile(EMove.UP, block, out x, out left);
            // The UP and DOWN bounds give the range of rows a vertical block can occupy; both
            // calls also overwrite x through its out parameter.
            build.GetMobile(EMove.DOWN, block, out x, out right);

            leftUp = left;//这是纵块方块可以放置的范围(y轴)
            rightDown = right;
            for (; leftUp <= rightDown; leftUp++)
            {
                for (int i = 2; i < 4; i++)
                {
                    // Start positions run over the free range with lengths 2 and 3, and each
                    // candidate must cover row y. For example, with range 1..3 and y = 2, the kept
                    // spans are 1-2, 1-3, 2-3 and 2-4.
                    if (leftUp + i > rightDown + 2)
                        break;
                    if (!(leftUp <= y && leftUp + i > y))
                        continue;

                    Block block2 = new Block()
                    {
                        Weight = i,
                        IsVerticle = isVerticle,
                        X = x,
                        Y = leftUp,
                        Mobile = new List<int>()
                    };

                    // Candidates for which TryHit is true are dropped.
                    if (build.TryHit(block2))
                        continue;

                    build.TryMove(block2, x, y, false, block2.Mobile);

                    // A candidate is yielded only when TryMove leaves at least one entry in its
                    // Mobile list.
                    if (block2.Mobile.Count > 0)
                        yield return block2;
                }
            }
        }
        else
        {
            //横块也是
            build.GetMobile(EMove.LEFT, block, out left, out other);
            build.GetMobile(EMove.RIGHT, block, out right, out other);

            leftUp = left;//这是横块可以放置的范围(x轴)
            rightDown = right;
            // This uses the same span enumeration as the vertical case, but along columns, and
            // each candidate must cover column x.
            for (; leftUp <= rightDown; leftUp++)
            {
                for (int i = 2; i < 4; i++)
                {
                    if (leftUp + i > rightDown + 2)
                        break;

                    if (!(leftUp <= x && leftUp + i > x))
                        continue;

                    Block block2 = new Block()
                    {
                        Weight = i,
                        IsVerticle = isVerticle,
                        X = leftUp,
                        Y = y,
                        Mobile = new List<int>()
                    };

                    if (build.TryHit(block2))
                        continue;

                    build.TryMove(block2, x, y, false, block2.Mobile);

                    // As in the vertical case, only candidates with a non-empty Mobile list are
                    // yielded.
                    if (block2.Mobile.Count > 0)
                        yield return block2;
                }
            }
        }
    }
}
