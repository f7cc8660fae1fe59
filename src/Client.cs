using System;
using EntryEngine;
using EntryEngine.UI;
using System.Collections;
using System.Collections.Generic;
using EntryEngine.Serialize;
using System.Linq;
using System.Linq.Expressions;


public class MAIN : UIScene
{
    protected override IEnumerable<ICoroutine> Loading()
    {
        Entry.GRAPHICS.GraphicsSize = new VECTOR2(900, 1600);

        var read = _IO.ReadAsync("metadata.pcsv");
        // Yield only while the read is still pending. An already finished read continues in the
        // same frame.
        if (!read.IsEnd)
            yield return read;

        PipelinePiece.GetDefaultPipeline().LoadMetadata(_IO.ReadPreambleText(read.Data));

        _LOG.Debug("加载Piece完成");

        Entry._ContentManager = Entry.NewContentManager();
    
        var h = Entry.GetSceneOrCreate<SHome>();
        h.ContentType = EContent.Concurrent;
        Entry.ShowMainScene(h);
        State = EState.NormalEnd;


    }
}
public class S过关 : UIScene
{
    public TextureBox TB210818092251 = new TextureBox();
    public TextureBox TB主页 = new TextureBox();
    public TextureBox TB下一关 = new TextureBox();
    public TextureBox TB分享 = new TextureBox();
    
    public S过关()
    {
        Initialize();
        
        TB主页.Clicked += TB主页_Clicked;
        TB下一关.Clicked += TB下一关_Clicked;

        UIStyle.EffectScale(TB主页, SHome.Min);
        UIStyle.EffectScale(TB下一关, SHome.Min);
        UIStyle.EffectScale(TB分享, SHome.Min);

        SHome.AUDIOPlay(TB主页);
        SHome.AUDIOPlay(TB下一关);
        SHome.AUDIOPlay(TB分享);
    }
    void TB下一关_Clicked(UIElement sender, Entry e)
    {
        Close(true);
        var HomeScene = e.GetScene<SHome>();
        var n = (S开始游戏)HomeScene.Show(ShowUI.S开始游戏);
        // The level wraps after the last one: from NUM (200) it goes back to 1, otherwise it
        // advances by one.
        if (n._ID + 1 > SHome.NUM)
            n._ID = 1;
        else
        {
            n._ID++;
        }
    }

    void TB主页_Clicked(UIElement sender, Entry e)
    {
        Close(true);
        e.GetScene<SHome>().Show(ShowUI.S选关);
    }
    IEnumerable<ICoroutine> MyLoading()
    {
        return null;
    }
    protected override void InternalEvent(Entry e)
    {
        base.InternalEvent(e);
        if (e.IPlatform.Platform == EPlatform.Win)
        {
            // On Windows, key A reopens the game scene without changing its level, as a shortcut.
            if (e.INPUT.Keyboard.IsClick(PCKeys.A))
            {
                Close(true);
                e.GetScene<SHome>().Show(ShowUI.S开始游戏);
            }
        }
    }
    private void Initialize()
    {
        this.Name = "S过关";
        this.Clip = new RECT() { X = 0, Y = 0, Width = 900, Height = 1600 };
        this.Color = new COLOR() { R = 0, G = 0, B = 0, A = 100 };

        TB210818092251.Name = "TB210818092251";
        TB210818092251.Clip = new RECT() { X = 40, Y = 417.4008f, Width = 0, Height = 0 };
        this.Add(TB210818092251);

        TB主页.Name = "TB主页";
        TB主页.Clip = new RECT() { X = 672, Y = 0, Width = 0, Height = 0 };
        TB210818092251.Add(TB主页);

        TB下一关.Name = "TB下一关";
        TB下一关.Clip = new RECT() { X = 469, Y = 520.6033f, Width = 0, Height = 0 };
        TB210818092251.Add(TB下一关);

        TB分享.Name = "TB分享";
        TB分享.Clip = new RECT() { X = 42, Y = 520.6033f, Width = 0, Height = 0 };
        TB210818092251.Add(TB分享);

        this.PhaseShowing += Show;
    }
    protected override IEnumerable<ICoroutine> Loading()
    {
        this.Background = TEXTURE.Pixel;

        var async = LoadAsync(Content.LoadAsync<TEXTURE>("弹窗背景.png", ___c => TB210818092251.Texture = ___c));
        if (async != null && !async.IsEnd)
            yield return async;

        async = LoadAsync(Content.LoadAsync<TEXTURE>("首页按钮.png", ___c => TB主页.Texture = ___c));
        if (async != null && !async.IsEnd)
            yield return async;

        async = LoadAsync(Content.LoadAsync<TEXTURE>("下一关按钮.png", ___c => TB下一关.Texture = ___c));
        if (async != null && !async.IsEnd)
            yield return async;

        async = LoadAsync(Content.LoadAsync<TEXTURE>("通关分享按钮.png", ___c => TB分享.Texture = ___c));
        if (async != null && !async.IsEnd)
            yield return async;

        var myLoading = MyLoading();
        if (myLoading != null)
            foreach (var item in myLoading)
                yield return item;
    }
    void Show(UIScene __scene)
    {
    }
}
public class OutGameLog
{
    public int _ID;

    public TimeSpan _Time;
}
public class SHome : UIScene
{
    public static float Min = 0.8f;
    public UIScene S场景 = new UIScene();
    public const int NUM = 200;
    public static string _GameFile = "#SaveData.bin";
    public static Dictionary<int, OutGameLog> GameDic;
    public static List<OutGameLog> GameList;

    public static TEXTURE[] _扫光 = new TEXTURE[2];
    
    public SHome()
    {
        Initialize();
    }
    public static void AUDIOPlay(UIElement uie)
    {
        // Each call adds another handler, so calling this twice on one element plays the sound
        // twice per click.
        uie.Clicked += (UIElement sender, Entry e) => 
        {
            __AUDIO.PlaySound("敲击.mp3");
        };
    }
    public static void 扫光特效(TEXTURE 动画 ,UIElement 所在容器, float 扫描时间, float 间隔时间)
    {
        // The sweep starts fully left of the container, at x = -texture width, so it enters from
        // off-screen.
        var x = -动画.Width;
        var time = 0F;
        所在容器.DrawAfterEnd += (sender, spriteBatch, e) =>
        {
            // Once the texture has fully left the right edge, it waits 间隔时间 seconds before
            // restarting from the left. Until then, nothing is drawn.
            if (x > 所在容器.Width + 动画.Width)
            {
                time += e.GameTime.ElapsedSecond;
                if (time >= 间隔时间)
                {
                    x = -动画.Width;
                    time = 0F;
                }
                else
                {
                    return;
                }
            }
            // Speed is container width × 扫描时间 per second. For example, with width 900 and 扫描时间 0.5
            // it moves 450 px/s, and a 100-px texture crosses the 1100 px in about 2.4 s.
            x += 所在容器.Width * 扫描时间 * e.GameTime.ElapsedSecond;

            var rect = 所在容器.ViewClip;
            var _clip = spriteBatch.CurrentGraphics;
            // The draw clip is the overlap of the container's view and the current graphics clip,
            // so the sweep never paints outside either.
            RECT.Intersect(ref _clip, ref rect, out rect);

            spriteBatch.Begin(rect);
            spriteBatch.Draw(动画, new VECTOR2(rect.X + x, rect.Y));
            spriteBatch.End();
           
        };
    }
    public UIScene Show(ShowUI s)
    {
        // Only one dialog is kept under S场景 at a time. The previous one is removed before the new
        // one is added.
        S场景.Clear();
        UIScene _ss = null;
        switch (s)
        {
            case ShowUI.S选关:
                _ss = Entry.ShowDialogScene<S选关>(EState.InitializingLoading);
                break;
            case ShowUI.S开始游戏:
                _ss = Entry.ShowDialogScene<S开始游戏>(EState.InitializingLoading);

                break;

        }
        S场景.Add(_ss);
        return _ss;
    }
    void Show(UIScene __scene)
    {
        
    }
    IEnumerable<ICoroutine> MyLoading()
    {
        
        Content.LoadAsync<TEXTURE>("光泽2.png", t => _扫光[0] = t);
        Content.LoadAsync<TEXTURE>("光泽.png", t => _扫光[1] = t);
        // The sweep textures must be finished before the save file is read and the level dialog is
        // shown.
        yield return Content.WaitAsyncLoadHandle;
        try
        {
            GameList = ByteReader.Deserialize<List<OutGameLog>>(_IO.ReadByte(_GameFile));
        }
        catch (Exception e)
        {
            GameList = new List<OutGameLog>();
        }
        // Two logs with the same _ID make ToDictionary throw. The dictionary and list hold the
        // same OutGameLog objects, so edits through either are saved by WriteGameLog.
        GameDic = GameList.ToDictionary(key => key._ID, value => value);
        S场景.Add(Entry.ShowDialogScene<S选关>(EState.InitializingLoading));
    }
    public static void WriteGameLog()
    {
        _IO.WriteByte(_GameFile, ByteWriter.Serialize(GameList));
    }
    private void Initialize()
    {
        this.Name = "SHome";
        this.Clip = new RECT() { X = 0, Y = 0, Width = 900, Height = 1600 };

        S场景.Name = "S场景";
        S场景.Clip = new RECT() { X = 0, Y = 0, Width = 900, Height = 1600 };
        this.Add(S场景);

        this.PhaseShowing += Show;
    }
    protected override IEnumerable<ICoroutine> Loading()
    {
        Entry.ShowDialogScene(S场景, EState.InitializingLoading);

        var async = LoadAsync(Content.LoadAsync<TEXTURE>("背景.png", ___c => this.Background = ___c));
        if (async != null && !async.IsEnd)
            yield return async;

        var myLoading = MyLoading();
        if (myLoading != null)
            foreach (var item in myLoading)
                yield return item;
    }
}
