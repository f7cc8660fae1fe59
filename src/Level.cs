/*
 * Models a sliding-block puzzle board in which each Block sits at a grid cell with an orientation
 * and a length, and slides only along its own axis. Level keeps the blocks in a list whose first
 * entry is treated as the main block. GetMobile scans every other block to find how far a selected
 * block can slide before another block or the board edge stops it. TryMove builds on GetMobile to
 * list the reachable positions that do or do not cover a given cell, and ActiveStep applies a
 * recorded Step by writing its result into the moving block's coordinate. Clone copies positions
 * and shapes in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntryEngine;

/// <summary>
/// 第一个方块一定是主方块
/// </summary>
public class Block
{
    /// <summary>
    /// Picks the axis: true means the block lies along Y and may only change Y; false means it lies
    /// along X and may only change X.
    /// </summary>
    public bool IsVerticle;
    /// <summary>
    /// Length in cells along the block's axis; Area and all the move math treat a block as covering
    /// Weight cells starting at its X/Y.
    /// </summary>
    public int Weight;
    /// <summary>
    /// 当前方块所在的空间
    /// </summary>
    public int X;
    public int Y;
    public bool IsMain;

    public COROUTINE Action { get; set; }

    public MOBILE Drag { get; set; }
    public MOBILE Cache { get; set; }
    /// <summary>
    /// 可以移动的路径
    /// </summary>
    public List<int> Mobile { get; set; }

    /// <summary>
    /// 当前方块所占用的空间
    /// </summary>
    public RECT Area
    {
        get
        {
            RECT rect;
            rect.X = X;
            rect.Y = Y;

            // Example: a vertical block at X=2, Y=1 with Weight 3 yields a 1x3 rect covering rows
            // 1 to 3.
            if (IsVerticle)
            {
                rect.Width = 1;
                rect.Height = Weight;
            }
            else
            {
                rect.Height = 1;
                rect.Width = Weight;
            }

            return rect;
        }
    }
    /// <summary>
    /// 移动路线要计算出当前方块占用重量之后的路径
    /// </summary>
    /// <param name="mobile"></param>
    /// <returns></returns>
    public int GetMobilePath(int mobile)
    {
        // Turns a target position into the cell the block touches there. Below its current
        // coordinate the leading edge itself is that cell; otherwise it is the far end. Example: a
        // horizontal block at X=1 with Weight 2 maps mobile 0 to 0 and mobile 3 to 3+2-1=4.
        if (IsVerticle)
        {
            if (mobile < Y)
                return mobile;
        }
        else
        {
            if (mobile < X)
                return mobile;
        }
        return mobile + Weight - 1;
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Produces text such as "X:1 Y:2 -- MAIN" for a horizontal main block of length 2.
        sb.AppendFormat("X:{0} Y:{1} ", X, Y);
        if (IsVerticle)
        {
            for (int i = 0; i < Weight; i++)
                sb.Append("|");
        }
        else
        {
            for (int i = 0; i < Weight; i++)
                sb.Append("-");
        }

        if (IsMain)
            sb.Append(" MAIN");
        return sb.ToString();
    }
}

/// <summary>
/// 一个关卡
/// </summary>
public class Level
{
    /// <summary>
    /// 关卡难度
    /// </summary>
    public int Hard;

    public List<Block> Blocks = new List<Block>();
    /// <summary>
    /// Throws if Blocks is empty; every use of Main relies on the main block being added first and
    /// staying at index 0.
    /// </summary>
    public Block Main { get { return Blocks[0]; } }

    /// <summary>
    /// 这个步骤可能不准确，取决于当关卡设置步骤
    /// </summary>
    public List<Step> Steps = new List<Step>();

    /// <summary>
    /// 是否达到通过状态
    /// </summary>
    public bool IsClearState
    {
        get
        {
            //主方块的X轴进一个格子，是否碰到了竖的方块
            int x = Main.X + Main.Weight;
            foreach (var item in Blocks)
                if (item.IsVerticle && item.X >= x && item.Y <= 2 && item.Y + item.Weight > 2)
                    return false;
            return true;
        }
    }

    /// <summary>
    /// 获取方块可以触发到的位置
    /// </summary>
    /// <param name="select"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void GetMobile(EMove direction, Block selected, out int x, out int y)
    {
        // set holds the nearest blocking edge found so far; it starts at the board edge and each
        // matching block can only move it closer to the selected block. The fixed coordinate is
        // returned unchanged.
        int set;
        Block c;

        if (selected.IsVerticle)//竖块
        {
            x = selected.X;
            if (direction == EMove.DOWN)//下
            {
                //这里计算下移动范围
                set = 6;//移动的范围默认是屏幕以下
                foreach (var item in Blocks)
                {
                    c = item;
                    if (c == selected)
                        continue;

                    if (c.IsVerticle)
                    {
                        //竖块占用一个空间，超过两个格子才有效
                        if (c.X == selected.X && c.Y > selected.Y && c.Y < set)
                            set = c.Y;
                        continue;
                    }
                    // A horizontal block below the selected block's end whose span, X to
                    // X+Weight-1, includes the selected column also stops it at its row.
                    if (c.Y >= selected.Y + selected.Weight && c.X <= selected.X && c.X + c.Weight - 1 >= selected.X && c.Y < set)
                        set = c.Y;
                }
                // set is the first blocked row, so the top row is set minus the length. Example:
                // at Y=1 with Weight 2 and a blocker at row 5, y becomes 3 and the block occupies
                // rows 3-4.
                y = set - selected.Weight;
            }
            else if (direction == EMove.UP)//上
            {
                //这里计算下移动范围
                set = 0;//移动的范围默认是屏幕以上
                foreach (var item in Blocks)
                {
                    c = item;
                    if (c == selected)
                        continue;
                    if (c.IsVerticle)
                    {
                        //就算占用一个空间，也要超过两个格子才有效
                        if (c.X == selected.X && c.Y < selected.Y && c.Y + c.Weight > set)
                            set = c.Y + c.Weight;
                        continue;
                    }
                    // A horizontal block spans one row, so the first free row below it is c.Y + 1.
                    if (c.Y < selected.Y && c.X <= selected.X && c.X + c.Weight - 1 >= selected.X && c.Y + 1 > set)
                        set = c.Y + 1;
                }
                y = set;
            }
            else throw new InvalidOperationException("竖块不能横向移动");
        }
        else//横块
        {
            y = selected.Y;
            if (direction == EMove.RIGHT)//右
            {
                //这里计算下左右移动范围
                set = selected.IsMain ? 7 : 6;//移动的范围默认是屏幕以右（主方块离边界大一点点）
                foreach (var item in Blocks)
                {
                    c = item;
                    if (c == selected)
                        continue;

                    if (!c.IsVerticle)
                    {
                        if (c.Y == selected.Y && c.X > selected.X && c.X < set)
                            set = c.X;
                        continue;
                    }
                    // Vertical blocks to the right whose rows include the selected row stop it at
                    // their column.
                    if (c.X >= selected.X + selected.Weight && c.Y <= selected.Y && c.Y + c.Weight - 1 >= selected.Y && c.X < set)
                        set = c.X;
                }
                // Example: a length-2 block with its nearest blocker at column 5 ends at x=3,
                // covering columns 3-4; with no blocker, a main block of length 2 reaches x=5.
                x = set - selected.Weight;
            }
            else if (direction == EMove.LEFT)//左
            {
                //这里计算下左右移动范围
                set = 0;//移动的范围默认是屏幕以左
                foreach (var item in Blocks)
                {
                    c = item;
                    if (c == selected)
                        continue;

                    if (!c.IsVerticle)
                    {
                        if (c.Y == selected.Y && c.X < selected.X && c.X + c.Weight > set)
                            set = c.X + c.Weight;
                        continue;
                    }
                    // A vertical block to the left spans one column, so the first free column
                    // after it is c.X + 1.
                    if (c.X < selected.X && c.Y <= selected.Y && c.Y + c.Weight - 1 >= selected.Y && c.X + 1 > set)
                        set = c.X + 1;
                }
                x = set;
            }
            else throw new InvalidOperationException("横块不能纵向移动");
        }
    }
    /// <summary>
    /// 获取这个方块移动到这个坐标之后后，其余方块所占用的空间
    /// <para>也可以是挡着这个方块能到达的边线</para>
    /// </summary>
    /// <param name="block">要移动的方块</param>
    /// <param name="x">将要移动到的坐标</param>
    /// <param name="y">将要移动到的坐标</param>
    /// <param name="cover">true为正常的占用，false为返回的是空的空间</param>
    /// <returns></returns>
    public void TryMove(Block block, int x, int y, bool cover, List<int> mobile)
    {
        // The list is cleared first, so a target off the block's axis leaves it empty.
        mobile.Clear();
        int select, xLeft, xRight, yUp, yDown;
        if (block.IsVerticle)
        {
            // A vertical block only reaches cells in its own column, so any other x yields
            // nothing.
            if (x != block.X)
                return;
            // xLeft only receives the unchanged X here; yUp and yDown become the inclusive range
            // of top rows the block can slide to.
            GetMobile(EMove.UP, block, out xLeft, out yUp);
            GetMobile(EMove.DOWN, block, out xLeft, out yDown);

            // Each candidate top row is kept when "covers row y" equals cover. Example: Weight 2,
            // range 0..4, y=3: cover true keeps 2 and 3, cover false keeps 0, 1 and 4.
            for (select = yUp; select <= yDown; select++)
                if ((select <= y && select + block.Weight - 1 >= y) == cover)
                    mobile.Add(select);
        }
        else
        {
            if (y != block.Y)
                return;
            // Both calls write the unchanged row into yUp; xLeft and xRight bound the leftmost
            // column the block can take.
            GetMobile(EMove.LEFT, block, out xLeft, out yUp);
            GetMobile(EMove.RIGHT, block, out xRight, out yUp);

            for (select = xLeft; select <= xRight; select++)
                if ((select <= x && select + block.Weight - 1 >= x) == cover)
                    mobile.Add(select);
        }
    }
    /// <summary>
    /// 是否碰撞到
    /// </summary>
    /// <param name="block"></param>
    /// <returns></returns>
    public bool TryHit(Block block)
    {
        // Compares the block's current area against every other block; whether touching edges
        // count depends on RECT.Intersects.
        RECT area = block.Area;
        foreach (var item in Blocks)
        {
            if (item == block)
                continue;
            if (area.Intersects(item.Area))
                return true;
        }
        return false;
    }
    /// <summary>
    /// 尝试放置一个东西麻
    /// <para>方块只能放置在空的地方</para>
    /// </summary>
    /// <param name="block"></param>
    public bool TryNew(Block block)
    {
        int x = Main.X + Main.Weight;
        if (block.IsVerticle)
            foreach (var item in Blocks)
            {
                // Only blocks earlier in the list are checked. Reaching the block itself ends the
                // scan with true, and a block not in the list passes after a full scan. Horizontal
                // blocks always pass.
                if (item == block)
                    return true;
                // An earlier length-3 vertical block right of the main block whose top is above
                // the new block's top rejects it.
                if (item.IsVerticle && item.Y < block.Y && item.Weight == 3 && item.X >= x)
                    return false;
            }
        return true;
    }
    /// <summary>
    /// 执行一步移动操作
    /// </summary>
    /// <param name="step"></param>
    public void ActiveStep(Step step)
    {
        //读步骤，一步一步的执行
        Block select = Blocks[step.Index];
        // Result goes straight into the block's moving coordinate without range or collision
        // checks, so Index must refer to this level's block order.
        if (select.IsVerticle)
            select.Y = step.Result;
        else
            select.X = step.Result;
    }
    /// <summary>
    /// 复制一份关卡信息，其实只需要复制对象
    /// </summary>
    /// <returns></returns>
    public Level Clone()
    {
        Level level = new Level();
        level.Hard = Hard;
        // Blocks are copied in order, so Main and Step.Index stay valid on the copy; Steps and the
        // Action, Drag, Cache and Mobile properties are not copied.
        foreach (var item in Blocks)
        {
            Block old = new Block();
            old.IsMain = item.IsMain;
            old.IsVerticle = item.IsVerticle;
            old.X = item.X;
            old.Y = item.Y;
            old.Weight = item.Weight;
            level.Blocks.Add(old);
        }
        return level;
    }
}



/// <summary>
/// 关卡的一步移动操作，要记录方块本身，移动距离
/// </summary>
public class Step
{
    /// <summary>
    /// 方块索引
    /// </summary>
    public int Index;
    /// <summary>
    /// 将要移动的结果
    /// </summary>
    public int Result;
}
