/*
 * Runs one stage of a block puzzle on a 6 by 6 grid. It lays out the board, labels and buttons,
 * then loads their assets, and MyLoading creates the Game, reads the stage's Level and starts play
 * on a clone of it. OriginLevel stays as the reset template, while Game.level is the live copy
 * that moves and editor input change. Each frame, InternalUpdate advances the hint replay, the
 * Game and the timer label, and InternalEvent forwards input to the Game. On Windows,
 * InternalEvent also offers editing shortcuts and lets the pointer draw blocks. On success the
 * scene records the best time and, on Windows, keeps the shorter solution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using EntryEngine;
using EntryEngine.Serialize;
using EntryEngine.UI;
using System.IO;

public class S开始游戏:UIScene
{
    /// <summary>
    /// Selects the stage file, the level label and the game-log entry, so it must be set before
    /// loading, because MyLoading reads StageFile.
    /// </summary>
    public int _ID;

    /// <summary>
    /// Created in MyLoading, so it is null until loading reaches that point.
    /// </summary>
    internal Game Game { get; private set; }
    /// <summary>
    /// Never played directly; reset, hint and load each start the Game with a Clone of it.
    /// </summary>
    internal Level OriginLevel { get; private set; }
    /// <summary>
    /// Hint replay in progress, advanced by InternalUpdate and dropped once it ends.
    /// </summary>
    COROUTINE hintClear;


    // 这里写初始化UI的代码
    void Initialize()
    {
#region 全局变量
        Name = "S开始游戏";
        
        // RECT
        Clip = new RECT{ X = 0, Y = 0, Width = 900, Height = 1600,  };
#endregion
        
#region 引用变量
        // TextureBox
        TB提示.Name = "TB提示";
        TB提示.Clip = new RECT{ X = 613.6364F, Y = 1291.375F, Width = 0, Height = 0,  };
        Add(TB提示);
        
        // TextureBox
        TB提示提示的提示.Name = "TB提示提示的提示";
        TB提示提示的提示.Clip = new RECT{ X = 378, Y = 1314.875F, Width = 0, Height = 0,  };
        Add(TB提示提示的提示);
        
        // TextureBox
        TB棋盘背景.Name = "TB棋盘背景";
        TB棋盘背景.Clip = new RECT{ X = 0, Y = 424, Width = 0, Height = 0,  };
        Add(TB棋盘背景);
        
        // Label
        L关卡名.Name = "L关卡名";
        L关卡名.Clip = new RECT{ X = 72, Y = 369.7496F, Width = 0, Height = 0, };
        L关卡名.Pivot = EPivot.MiddleLeft;
        L关卡名.UIText = new UIText();
        L关卡名.UIText.Text = "关卡0";
        L关卡名.UIText.FontColor = new COLOR{ B = 255, G = 255, R = 255, A = 255, };
        L关卡名.UIText.TextAlignment = EPivot.MiddleLeft;
        L关卡名.UIText.TextShader = null;
        L关卡名.UIText.Stroke = null;
        L关卡名.UIText.Padding.X = 0;
        L关卡名.UIText.Padding.Y = 0;
        L关卡名.UIText.FontSize = 38F;
        L关卡名.Text = "关卡0";
        Add(L关卡名);
        
        // Label
        L经过时间.Name = "L经过时间";
        L经过时间.Clip = new RECT{ X = 839, Y = 363.2496F, Width = 0, Height = 0, };
        L经过时间.Pivot = EPivot.MiddleRight;
        L经过时间.UIText = new UIText();
        L经过时间.UIText.Text = "00:00:00";
        L经过时间.UIText.FontColor = new COLOR{ B = 255, G = 255, R = 255, A = 255, };
        L经过时间.UIText.TextAlignment = EPivot.MiddleRight;
        L经过时间.UIText.TextShader = null;
        L经过时间.UIText.Stroke = null;
        L经过时间.UIText.Padding.X = 0;
        L经过时间.UIText.Padding.Y = 0;
        L经过时间.UIText.FontSize = 29.33333F;
        L经过时间.Text = "00:00:00";
        Add(L经过时间);
        
        // TextureBox
        TB重置.Name = "TB重置";
        TB重置.Clip = new RECT{ X = 212, Y = 1303.375F, Width = 0, Height = 0,  };
        Add(TB重置);
        
        // TextureBox
        TB首页.Name = "TB首页";
        TB首页.Clip = new RECT{ X = 54, Y = 1303.375F, Width = 124, Height = 124,  };
        Add(TB首页);
        
#endregion
        
        
        // 回调事件
        PhaseShowing += Show;
    }
    public TextureBox TB提示 = new TextureBox();
    public TextureBox TB提示提示的提示 = new TextureBox();
    public TextureBox TB棋盘背景 = new TextureBox();
    public Label L关卡名 = new Label();
    public Label L经过时间 = new Label();
    public TextureBox TB重置 = new TextureBox();
    public TextureBox TB首页 = new TextureBox();
    /// <summary>
    /// Assets load in order, and only after them are MyLoading's coroutines chained in, so the
    /// board position can read TB棋盘背景 once it is placed.
    /// </summary>
    protected override IEnumerable<ICoroutine> Loading()
    {
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("查看提示按钮.png" , __c => TB提示.Texture = __c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("提示.png" , __c => TB提示提示的提示.Texture = __c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("棋盘.png" , __c => TB棋盘背景.Texture = __c));
        yield return LoadAsync(Content.LoadAsync<FONT>("关卡名称.tfont" , __c => L关卡名.UIText.Font = __c));
        yield return LoadAsync(Content.LoadAsync<FONT>("读秒数.tfont" , __c => L经过时间.UIText.Font = __c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("重置按钮.png" , __c => TB重置.Texture = __c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("首页按钮.png" , __c => TB首页.Texture = __c));
        
	    var load = MyLoading();
	    if(load != null)
	        foreach (var item in load)
	            yield return item;
    }
    
    // 显示时初始一遍数据
    void Show(UIScene __scene)
    {
    }
    public S开始游戏()
    {
        Initialize();
        
#region 引用变量
        TB首页.Clicked += TB首页_Clicked;
        TB重置.Clicked += TB重置_Clicked;
        TB提示.Clicked += TB提示_Clicked;
        // On Windows only, clicking the timer erases this stage's stored solution steps.
        if (Entry.Instance.IPlatform.Platform == EPlatform.Win)
            L经过时间.Clicked += L经过时间_Clicked;
#endregion
        UIStyle.EffectScale(TB首页,SHome.Min);
        UIStyle.EffectScale(TB重置,SHome.Min);
        UIStyle.EffectScale(TB提示,SHome.Min);
        SHome.AUDIOPlay(TB首页);
        SHome.AUDIOPlay(TB重置);
        SHome.AUDIOPlay(TB提示);
    }
    private void L经过时间_Clicked(UIElement sender, Entry e)
    {
        清空步骤();
    }
    
    /// <summary>
    /// Replays OriginLevel.Steps on the live game. Each step looks up the block by Index and moves
    /// it along its own axis to Result, which is the new Y for vertical blocks and the new X for
    /// horizontal ones. The replay then waits for the block's Action before going on.
    /// </summary>
    IEnumerable<ICoroutine> 提示过关(UIScene dialog)
    {
        int i;
        for (i = 0; i < OriginLevel.Steps.Count; i++)
        {
            var block = Game.level.Blocks[OriginLevel.Steps[i].Index];
            if (block.IsVerticle)
                Game.Move(block, block.X, OriginLevel.Steps[i].Result);
            else
                Game.Move(block, OriginLevel.Steps[i].Result, block.Y);
            yield return block.Action;
            // Accumulates frame time for a short pause, so at 60 frames per second (about 0.0167 s
            // each) the loop exits after roughly 6 frames.
            var tmp = 0F;
            while (true)
            {
                tmp += GameTime.Time.ElapsedSecond;
                if (tmp >= 0.1F)
                    break;
                yield return null;
            }
        }

        // Closes the dialog opened by TB提示_Clicked only after every step has played.
        dialog.Close(true);
    }
    private void TB提示_Clicked(UIElement sender, Entry e)
    {
        _LOG.Debug("查看广告后查看通关提示");

        // With no stored steps only a log line is written and no dialog opens.
        if (OriginLevel.Steps.Count == 0)
        {
            _LOG.Debug("当前关卡没有提示");
        }
        else
        {
            // Restarts from a fresh clone first, so the stored block indices and positions match
            // the start of the replay.
            Game.Start(OriginLevel.Clone());
            hintClear = new COROUTINE(提示过关(e.ShowDialogScene<UIScene>(EState.SHOWSCENEFLASE)));
        }
        
    }
    private void TB重置_Clicked(UIElement sender, Entry e)
    {
        // Discards all play progress by starting over from a clone of the template.
        Game.Start(OriginLevel.Clone());
    }
    private void TB首页_Clicked(UIElement sender, Entry e)
    {
        // Returns to stage selection through SHome and hands it this stage's id as To.
        var save = (S选关)e.GetScene<SHome>().Show(ShowUI.S选关);
        save.To = _ID;
    }
    IEnumerable<ICoroutine> MyLoading()
    {
        // The secondary hint starts hidden and is shown later by InternalUpdate.
        TB提示提示的提示.Visible = false;
		Game = new Game();
        // The board origin is offset from the background by 40 and 6, and InternalEvent subtracts
        // this origin to turn pointer positions into cells.
        Game._棋盘位置.X = TB棋盘背景.X + 40;
        Game._棋盘位置.Y = TB棋盘背景.Y + 6;

        // On Windows a missing stage file yields a new level from _BUILDER, while other platforms
        // read the file unconditionally.
        if (Entry.IPlatform.Platform == EPlatform.Win)
        {
            if (File.Exists(StageFile))
                OriginLevel = ByteReader.Deserialize<Level>(_IO.ReadByte(StageFile));
            else
                OriginLevel = _BUILDER.Build();
        }
        else
        {
            OriginLevel = ByteReader.Deserialize<Level>(_IO.ReadByte(StageFile));
        }
        Game.Start(OriginLevel.Clone());
        // Wired before Game.Loading runs, so a win always reaches Success.
        Game.Success = Success;
        foreach (var item in Game.Loading())
            yield return item;

        _LOG.Debug("关卡" + _ID);
	}
    /// <summary>
    /// Also rewrites the stage file, so the cleared steps persist.
    /// </summary>
    private void 清空步骤()
    {
        OriginLevel.Steps.Clear();
        File.WriteAllBytes(StageFile, ByteWriter.Serialize(OriginLevel));
        _LOG.Debug("清空步骤");
    }

    /// <summary>
    /// For example, _ID 12 gives "Stages/12.bin".
    /// </summary>
    public string StageFile
    {
        get { return string.Format("Stages/{0}.bin", _ID); }
    }
    void Success()
    {
        __AUDIO.PlaySound("胜利.ogg");
        if (EntryEngine.Entry.Instance.IPlatform.Platform == EPlatform.Win)
        {
            // 如果有步骤
            if (Game.level.Steps.Count > 0 && (OriginLevel.Steps.Count == 0 || OriginLevel.Steps.Count > Game.level.Steps.Count) && File.Exists(StageFile))
            {
                OriginLevel.Steps = Game.level.Steps;
                File.WriteAllBytes(StageFile, ByteWriter.Serialize(OriginLevel));
                _LOG.Debug("保存过关步骤：{0}步", OriginLevel.Steps.Count);
            }
        }
        var dialog = Entry.Instance.ShowDialogScene<S过关>(EState.SHOWSCENEFLASE);
        // Hides the next-stage button on the last stage, SHome.NUM.
        dialog.TB下一关.Visible = _ID != SHome.NUM;

        bool isNew = false;
        OutGameLog log = null;
        // An existing record is updated only when the new time is lower, while a first clear adds
        // the entry to both GameDic and GameList. The log file is written only when something
        // changed.
        if (SHome.GameDic.TryGetValue(_ID, out log))
        {
            if (log._Time > Game.Time)
            {
                log._Time = Game.Time;
                isNew = true;
            }
        }
        else
        {
            log = new OutGameLog();
            log._ID = _ID;
            log._Time = Game.Time;
            isNew = true;
            SHome.GameDic.Add(_ID, log);
            SHome.GameList.Add(log);
        }

        if (isNew)
        {
            SHome.WriteGameLog();
        }
    }
    /// <summary>
    /// Formats the time as minutes:seconds:hundredths, each padded to two digits, so 1 min 5 s 470
    /// ms gives "01:05:47".
    /// </summary>
    string TimeTool()
    {
        var sb = new StringBuilder();
        if (Game.Time.Minutes < 10)
            sb.Append("0");
        sb.Append(Game.Time.Minutes + ":");
        if (Game.Time.Seconds < 10)
            sb.Append("0");
        sb.Append(Game.Time.Seconds + ":");
        var ms = (int)(Game.Time.Milliseconds * 0.1);
        if (ms < 10)
            sb.Append(0);
        sb.Append(ms);
        return sb.ToString();
    }
    protected override void InternalUpdate(Entry e)
    {
        base.InternalUpdate(e);

        if (hintClear != null)
        {
            // Advanced before Game.Update, so the replay's moves take effect in the same frame.
            hintClear.Update(e.GameTime.ElapsedSecond);
            if (hintClear.IsEnd)
            {
                hintClear = null;
            }
        }
        Game.Update(e);
        L经过时间.Text = TimeTool();

        // When the count is between 1 and 5 the hint keeps its previous visibility, so it appears
        // above 5 and disappears only once the count returns to 0.
        if (Game._OutMove > 5)
            TB提示提示的提示.Visible = true;
        else if (Game._OutMove == 0)
            TB提示提示的提示.Visible = false;

        L关卡名.Text = "关卡" + _ID;
    }
    protected override void InternalDrawAfter(EntryEngine.GRAPHICS spriteBatch, Entry e)
    {
        base.InternalDrawAfter(spriteBatch, e);
        // Guards against drawing before MyLoading has created the Game.
        if (Game != null)
            Game.Draw(spriteBatch, e);
    }
    /// <summary>
    /// Block being drawn by the editor, held from the left press until release or until a right
    /// click.
    /// </summary>
    Block newBlock;
    protected override void InternalEvent(Entry e)
    {
        base.InternalEvent(e);
        if (Game != null)
            Game.Event(e);
        #region debug
        if (e.IPlatform.Platform == EPlatform.Win)
        {
            if (e.INPUT.Keyboard.Ctrl)
            {
                // 保存关卡
                if (e.INPUT.Keyboard.IsClick(PCKeys.S))
                {
                    // Steps are cleared before saving, so a saved stage carries no solution, and
                    // the template is replaced with a clone of the edited level.
                    Game.level.Steps.Clear();
                    File.WriteAllBytes(StageFile,ByteWriter.Serialize(Game.level));
                    OriginLevel = Game.level.Clone();
                    _LOG.Debug("保存：{0}", L关卡名.Text);
                }
                // 新关卡
                else if (e.INPUT.Keyboard.IsClick(PCKeys.A))
                {
                    // Starts a blank level holding only the main block, 2 long on row 2, while
                    // OriginLevel is left as it was.
                    Game.Start(new Level
                    {
                        Blocks = new List<Block>
                        {
                            new Block{ IsMain = true , Weight = 2 , Y = 2}
                        }
                    });

                    _LOG.Debug("重置新关卡");
                }
            }
            #region 添加移除方块
            // A right click cancels a block being drawn, or otherwise removes blocks under the
            // pointer. Removal starts at index 1, so the first block is never removed here.
            if (e.INPUT.Pointer.IsClick(1))
            {
                // 判断最后一次的添加
                if (newBlock != null)
                {
                    Game.level.Blocks.Remove(newBlock);
                    _LOG.Debug("取消创建方块");

                    newBlock = null;
                }
                else
                {
                    var p = e.INPUT.Pointer.Position;
                    // 移除方块
                    for (var i = 1; i < Game.level.Blocks.Count; i++)
                    {
                        var block = Game.level.Blocks[i];
                        if (Game.GetBlockArea(block).Contains(p))
                            Game.level.Blocks.RemoveAt(i);
                    }
                }
            }
            if (e.INPUT.Pointer.IsClick(0))
            {
                if (Game.Selected != null)
                    return;

                // A left click is ignored while the Game has a selected block or when it lands
                // outside the board. Otherwise it becomes a cell index; with a SIZE of 100, for
                // instance, 250 px right of the origin is column 2.
                var p = e.INPUT.Pointer.Position - Game._棋盘位置;
                if (p.X < 0 || p.Y < 0)
                    return;
                int x = (int)(p.X / Game.SIZE);
                int y = (int)(p.Y / Game.SIZE);

                if (x >= 6 || y >= 6)
                    return;

                // A click alone creates a vertical block 2 long at the clicked cell.
                newBlock = new Block();
                newBlock.X = x;
                newBlock.Y = y;
                newBlock.IsVerticle = true;
                newBlock.Weight = 2;
                Game.level.Blocks.Add(newBlock);

            }
            else if (e.INPUT.Pointer.IsPressed(0))
            {
                if (newBlock != null)
                {
                    // Compares the cell where the press began with the current cell. The same
                    // column means a vertical block, otherwise horizontal, and the length is the
                    // span plus one, capped at 3.
                    var p = e.INPUT.Pointer.ClickPosition - Game._棋盘位置;
                    int x = (int)(p.X / Game.SIZE);
                    int y = (int)(p.Y / Game.SIZE);
                    p = e.INPUT.Pointer.Position - Game._棋盘位置;
                    int dx = (int)(p.X / Game.SIZE);
                    int dy = (int)(p.Y / Game.SIZE);

                    // 垂直
                    if (dx == x)
                    {
                        if (dy == y)
                            return;

                        newBlock.IsVerticle = true;
                        if (dy > y)
                        {
                            newBlock.X = x;
                            newBlock.Y = y;
                            newBlock.Weight = _MATH.Min(dy - y + 1, 3);
                        }
                        else
                        {
                            newBlock.X = x;
                            // Dragging upward moves the start back at most two cells. For example,
                            // pressing at row 4 and dragging to row 1 gives Y = max(1, 2) = 2 and
                            // Weight = 3, covering rows 2 to 4.
                            newBlock.Y = _MATH.Max(dy, y - 2);
                            newBlock.Weight = _MATH.Min(y - dy + 1, 3);

                        }
                    }
                    // 水平
                    else
                    {
                        if (dx == x)
                            return;

                        newBlock.IsVerticle = false;
                        if (dx > x)
                        {
                            newBlock.X = x;
                            newBlock.Y = y;
                            newBlock.Weight = _MATH.Min(dx - x + 1, 3);
                        }
                        else
                        {
                            // Same rule for dragging leftward: the block starts at most two
                            // columns before the pressed one.
                            newBlock.X = _MATH.Max(dx, x - 2);
                            newBlock.Y = y;
                            newBlock.Weight = _MATH.Min(x - dx + 1, 3);
                        }
                    }
                }
            }
            else
            {
                if (newBlock != null)
                {
                    // On release the block is kept only if its start is non-negative, it fits
                    // within 6 cells along its axis and TryHit returns false. For example, a
                    // horizontal block at X 4 with Weight 3 reaches 7 and is removed.
                    if (!(newBlock.X >= 0 && newBlock.Y >= 0 && (newBlock.IsVerticle ? newBlock.Y : newBlock.X) + newBlock.Weight <= 6 && !Game.level.TryHit(newBlock)))
                    {
                        Game.level.Blocks.Remove(newBlock);
                        _LOG.Debug("该位置不能创建方块");
                    }
                }
                newBlock = null;
            }
            #endregion
        }
        #endregion
    }
    /// <summary>
    /// Adds no behaviour of its own and only forwards the base coroutines.
    /// </summary>
    protected override IEnumerable<ICoroutine> Running()
    {
        foreach (var item in base.Running())
            yield return item;
    }
}
