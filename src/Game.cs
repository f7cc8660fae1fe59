/*
 * Runs a sliding-block puzzle on a grid of 137-pixel cells, where each block slides only along its
 * own axis and the main block wins once its X reaches 5. Event turns a click into a selection and
 * clamps the drag through SetSelectedMove and the level's GetMobile limits. On release it snaps
 * the block to the nearest cell, logs a Step if the cell changed, and starts a slide with Move.
 * Update advances the timer and the coroutine set that runs those slides, and Draw renders every
 * block at the rectangle from GetBlockArea.
 */
using EntryEngine;
using System;
using System.Collections.Generic;
using System.Linq;

class Game
{
    /// <summary>
    /// Play time, which Update only advances after the first release and until the puzzle is won.
    /// </summary>
    public TimeSpan Time;
    public VECTOR2 _棋盘位置;
    /// <summary>
    /// Pixel size of one grid cell; grid coordinates are multiplied by it for drawing and dragging.
    /// </summary>
    public const int SIZE = 137;
    /// <summary>
    /// Slot 0 holds the main block, slots 1 and 2 horizontal blocks of weight 2 and 3, and slots 3
    /// and 4 the vertical ones, as Draw reads them.
    /// </summary>
    TEXTURE[] 木块 = new TEXTURE[5];
    /// <summary>
    /// 选中的积木
    /// </summary>
    public Block Selected { get; private set; }
    public void Start(Level level)
    {
        this.level = level;
        level.Steps.Clear();
        _OutMove = 0;
        Time = TimeSpan.Zero;
    }

    /// <summary>
    /// Takes the position from Drag while a block is dragged or sliding, otherwise from its grid
    /// cell, then shifts by the board offset. For example, a vertical weight-3 block at (2,0) is
    /// 137 by 411 at (274,0) plus that offset.
    /// </summary>
    public RECT GetBlockArea(Block item)
    {
        RECT rect;
        if (item.Drag != null)
        {
            rect.X = item.Drag.X;
            rect.Y = item.Drag.Y;
        }
        else
        {
            rect.X = item.X * SIZE;
            rect.Y = item.Y * SIZE;
        }
        if (item.IsVerticle)
        {
            rect.Width = SIZE;
            rect.Height = item.Weight * SIZE;
        }
        else
        {
            rect.Width = item.Weight * SIZE;
            rect.Height = SIZE;
        }
        rect += _棋盘位置;
        return rect;
    }

    /// <summary>
    /// Keeps only the block's own axis and clamps to the farthest cell GetMobile reports in the
    /// drag direction. For example, a vertical block at Y=1 dragged down 200 with GetMobile giving
    /// y=2 ends at min(337, 274) = 274.
    /// </summary>
    private VECTOR2 SetSelectedMove(VECTOR2 move)
    {
        int x, y;
        VECTOR2 newMove;
        if (Selected.IsVerticle)
        {
            newMove.X = Selected.X * SIZE;
            if (move.Y >= 0)
            {
                level.GetMobile(EMove.DOWN, Selected, out x, out y);
                newMove.Y = _MATH.Min(Selected.Y * SIZE + move.Y, y * SIZE);
            }
            else
            {
                level.GetMobile(EMove.UP, Selected, out x, out y);
                newMove.Y = _MATH.Max(Selected.Y * SIZE + move.Y, y * SIZE);
            }
        }
        else
        {
            newMove.Y = Selected.Y * SIZE;
            if (move.X >= 0)
            {
                level.GetMobile(EMove.RIGHT, Selected, out x, out y);
                newMove.X = _MATH.Min(Selected.X * SIZE + move.X, x * SIZE);
            }
            else
            {
                level.GetMobile(EMove.LEFT, Selected, out x, out y);
                newMove.X = _MATH.Max(Selected.X * SIZE + move.X, x * SIZE);
            }
        }
        return newMove;
    }
    /// <summary>
    /// Sets the logical cell at once and animates the pixel position toward it. Without a current
    /// Drag, the slide starts from the old cell; the Cache object is reused for both drag and
    /// slide.
    /// </summary>
    public void Move(Block block, int x, int y)
    {
        __AUDIO.PlaySound("敲击.mp3");
        if (block.Cache == null)
            block.Cache = new MOBILE();
        if (block.Drag == null)
        {
            block.Drag = block.Cache;
            block.Drag.P.X = block.X * SIZE;
            block.Drag.P.Y = block.Y * SIZE;
        }
        block.X = x;
        block.Y = y;
        // Keeping the handle lets a later click on this block dispose the slide midway.
        block.Action = _coroutines.Add(Move(block));
    }

    IEnumerable<ICoroutine> Move(Block block)
    {
        foreach (var item in MOBILE.UniformMoveByTime(block.Drag, new VECTOR2(block.X * SIZE, block.Y * SIZE), 0.1f))
            yield return item;
        // Clearing Drag makes GetBlockArea fall back to the grid cell.
        block.Drag = null;
        block.Action = null;
        if (block.IsMain && block.X >= 5)
        {//胜利了
            IsSuccess = true;
            Success();
            _LOG.Debug("游戏胜利");

        }
    }
    /// <summary>
    /// Queues five texture loads and yields once; the callbacks fill the slots later, so Draw
    /// checks before drawing.
    /// </summary>
    public IEnumerable<ICoroutine> Loading()
    {
        var tm = Entry._ContentManager;
        tm.LoadAsync<TEXTURE>("红木.png", (t) => 木块[0] = t);
        tm.LoadAsync<TEXTURE>("黄木1.png", (t) => 木块[1] = t);
        tm.LoadAsync<TEXTURE>("黄木2.png", (t) => 木块[2] = t);
        tm.LoadAsync<TEXTURE>("黄木3.png", (t) => 木块[3] = t);
        tm.LoadAsync<TEXTURE>("黄木4.png", (t) => 木块[4] = t);
        yield return null;
    }

    public void Event(Entry e)
    {
        VECTOR2 pos;
        // A selection is only made while nothing is held, and the first block whose rectangle
        // holds the click is taken.
        if (e.INPUT.Pointer.IsClick())
        {
            if (Selected != null)
                return;
            pos = e.INPUT.Pointer.ClickPosition;
            foreach (var item in level.Blocks)
            {
                if (GetBlockArea(item).Contains(pos))
                {
                    // Stopping the slide lets the drag continue from the block's current animated
                    // position.
                    if (item.Action != null)
                        item.Action.Dispose();
                    if (item.Cache == null) item.Cache = new MOBILE();
                    item.Drag = item.Cache;
                    Selected = item;
                    // This is the coordinate along the block's axis, so release can tell whether
                    // the block changed cell.
                    selectedValue = item.IsVerticle ? item.Y : item.X;
                    break;
                }
            }
        }
        if (e.INPUT.Pointer.IsPressed(0))
        {
            if (Selected != null)
            {
                Selected.Drag.P = SetSelectedMove(e.INPUT.Pointer.Position - e.INPUT.Pointer.ClickPosition);
            }
        }
        else
        {
            if (Selected != null)
            {
                __AUDIO.StopVoice(this);
                // Adds the last pointer movement times 41.1 (137 × 0.3) as a flick, still clamped
                // by SetSelectedMove.
                var move = SetSelectedMove(Selected.Drag.P - new VECTOR2(Selected.X * SIZE, Selected.Y * SIZE) + e.INPUT.Pointer.DeltaPosition * SIZE * 0.3f);

                // Snaps to the nearest cell when a remainder over 68.5 pixels rounds up. For
                // example, 350 gives 2 with a remainder of 76, so the cell becomes 3.
                var _x = (int)(move.X) / SIZE;
                var _y = (int)move.Y / SIZE;
                if (move.X % SIZE > SIZE / 2f) _x++;
                if (move.Y % SIZE > SIZE / 2f) _y++;
                _OutMove = 0.01F;
                if (!((Selected.IsVerticle ? _y : _x) == selectedValue))
                {
                    var step = new Step();
                    step.Index = level.Blocks.IndexOf(Selected);
                    step.Result = Selected.IsVerticle ? _y : _x;
                    level.Steps.Add(step);
                }
                Move(Selected, _x, _y);
            }
            Selected = null;
        }
    }

    /// <summary>
    /// Zero until the first release; while above zero and not won it grows each frame and acts as
    /// the timer-running flag.
    /// </summary>
    public float _OutMove = 0;
    CorParallel _coroutines = new CorParallel();
    public bool IsSuccess = false;
    int selectedValue = 0;
    public Action Success;
    public void Update(Entry e)
    {
        if (!IsSuccess && _OutMove > 0)
        {
            _OutMove += GameTime.Time.ElapsedSecond;
            Time += TimeSpan.FromSeconds(GameTime.Time.ElapsedSecond);
        }

        _coroutines.Update(e.GameTime.ElapsedSecond);
    }

    public Level level = new Level()
    {
        Blocks = new List<Block>
        {
            new Block
            {
                IsMain = true,
                X = 0,
                Y = 2,
                Weight = 2
            },
               new Block
            {
                IsMain = false,
                X = 2,
                Y = 0,
                Weight = 3,
                IsVerticle=true
            },
                  new Block
            {
                IsMain = false,
                X = 3,
                Y = 2,
                Weight = 2,
                IsVerticle =true
            }
        }
    };

    /// <summary>
    /// Nothing is drawn until slot 3 has loaded. Blocks are drawn in list order, with the texture
    /// chosen by the main flag, a weight of 2 or 3, and orientation.
    /// </summary>
    public void Draw(GRAPHICS spriteBatch, Entry e)
    {
        spriteBatch.Begin(new RECT(0, 0, 900, 1600));
        if (木块[3] != null)
        {
            foreach (var item in level.Blocks)
            {
                TEXTURE t = null;
                if (item.IsMain)
                    t = 木块[0];
                else
                    switch (item.Weight)
                    {
                        case 2:
                            t = item.IsVerticle ? 木块[3] : 木块[1];
                            break;
                        case 3:
                            t = item.IsVerticle ? 木块[4] : 木块[2];
                            break;
                    }
                spriteBatch.Draw(t, GetBlockArea(item));
            }
        }
        spriteBatch.End();
    }
}
