/*
 * Builds and runs the level-select scene. Initialize lays out a fixed set of widgets; Loading
 * loads their textures and font and then runs MyLoading, which fills a scrollable panel with one
 * reusable S关卡 tile per level. Tiles are kept in 关卡缓存 at index level ID minus one. A tapped tile
 * and the random-challenge button both end in s_Tap, which opens the S开始游戏 scene on SHome with
 * that tile's ID. A level counts as cleared when its ID is a key in SHome.GameDic, and that key
 * count is shown as the star total every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntryEngine;
using EntryEngine.UI;
using EntryEngine.Serialize;

public class S选关 : EntryEngine.UI.UIScene
{
    /// <summary>
    /// One tile per level, sized SHome.NUM in the constructor and filled by MyLoading; slot i holds
    /// the level with ID i + 1, and tiles are reused across reloads.
    /// </summary>
    S关卡[] 关卡缓存;
    /// <summary>
    /// Level ID the panel should scroll to on the next MyLoading, or -1 for none; it is reset to -1
    /// once used.
    /// </summary>
    public int To = -1;
    public TextureBox TB210817103547 = new TextureBox();
    public TextureBox TB210817103613 = new TextureBox();
    public Label L总星数 = new Label();
    public TextureBox TB分享 = new TextureBox();
    public CheckBox CB音效 = new CheckBox();
    public TextureBox TBLogo = new TextureBox();
    public TextureBox TB背景 = new TextureBox();
    public Panel P容器 = new Panel();
    public TextureBox TB随机挑战 = new TextureBox();
    private void Initialize()
    {
        Name = "S选关";
        Clip = new RECT {
        	X = 0,
        	Y = 0,
        	Width = 900,
        	Height = 1600,
        };
        #region TB210817103547
        TB210817103547.Name = "TB210817103547";
        TB210817103547.Clip = new RECT {
        	X = 302,
        	Y = 324.375f,
        	Width = 300,
        	Height = 100,
        };
        TB210817103547.Color = new COLOR {
        	B = 0,
        	G = 0,
        	R = 0,
        	A = 255
        };
        Add(TB210817103547);
        #region TB210817103613
        TB210817103613.Name = "TB210817103613";
        TB210817103613.Clip = new RECT {
        	X = 11,
        	Y = 18,
        	Width = 0,
        	Height = 0,
        };
        // The star icon and the total-star label are children of the bar, not of the scene.
        TB210817103547.Add(TB210817103613);
        #endregion
        #region L总星数
        L总星数.Name = "L总星数";
        L总星数.Clip = new RECT {
        	X = 284,
        	Y = 53,
        	Width = 0,
        	Height = 0,
        };
        L总星数.Pivot = EPivot.MiddleRight;
        L总星数.UIText = new EntryEngine.UI.UIText();
        L总星数.UIText.Text = "00000";
        L总星数.UIText.FontColor = new COLOR {
        	B = 255,
        	G = 255,
        	R = 255,
        	A = 255
        };
        L总星数.UIText.TextAlignment = EPivot.MiddleRight;
        L总星数.UIText.TextShader = null;
        L总星数.UIText.Stroke = null;
        L总星数.UIText.Padding.X = 0;
        L总星数.UIText.Padding.Y = 0;
        L总星数.UIText.FontSize = 27.33333f;
        L总星数.Text = "00000";
        TB210817103547.Add(L总星数);
        #endregion
        #endregion
        #region TB分享
        TB分享.Name = "TB分享";
        TB分享.Clip = new RECT {
        	X = 742,
        	Y = 315.375f,
        	Width = 0,
        	Height = 0,
        };
        Add(TB分享);
        #endregion
        #region CB音效
        CB音效.Name = "CB音效";
        CB音效.Clip = new RECT {
        	X = 34,
        	Y = 312.375f,
        	Width = 0,
        	Height = 0,
        };
        CB音效.Checked = true;
        CB音效.UIText = new EntryEngine.UI.UIText();
        CB音效.UIText.Text = "";
        CB音效.UIText.FontColor = new COLOR {
        	B = 255,
        	G = 255,
        	R = 255,
        	A = 255
        };
        CB音效.UIText.TextAlignment = EPivot.MiddleRight;
        CB音效.UIText.TextShader = null;
        CB音效.UIText.Stroke = null;
        CB音效.UIText.Padding.X = 0;
        CB音效.UIText.Padding.Y = 0;
        CB音效.UIText.FontSize = 16f;
        Add(CB音效);
        #endregion
        #region TBLogo
        TBLogo.Name = "TBLogo";
        TBLogo.Clip = new RECT {
        	X = 143,
        	Y = 56.375f,
        	Width = 0,
        	Height = 0,
        };
        Add(TBLogo);
        #endregion
        #region TB背景
        TB背景.Name = "TB背景";
        TB背景.Clip = new RECT {
        	X = 35,
        	Y = 453.3749f,
        	Width = 0,
        	Height = 0,
        };
        Add(TB背景);
        #endregion
        #region P容器
        P容器.Name = "P容器";
        P容器.Clip = new RECT {
        	X = 45,
        	Y = 462.375f,
        	Width = 810,
        	Height = 880,
        };
        // The level panel scrolls only vertically by dragging.
        P容器.DragMode = EDragMode.Vertical;
        P容器.DragInertia = 1;
        Add(P容器);
        #endregion
        #region TB随机挑战
        TB随机挑战.Name = "TB随机挑战";
        TB随机挑战.Clip = new RECT {
        	X = 34,
        	Y = 1388,
        	Width = 0,
        	Height = 0,
        };
        Add(TB随机挑战);
        #endregion
        // Show is empty, so this subscription has no effect yet.
        PhaseShowing += Show;
    }

    protected override IEnumerable<ICoroutine> Loading()
    {
        // The bar gets a single-pixel texture, drawn with the black Color set in Initialize.
        TB210817103547.Texture = TEXTURE.Pixel;
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("过关星.png", _c => TB210817103613.Texture =  _c));
        yield return LoadAsync(Content.LoadAsync<FONT>("首页获得星数.tfont", _c => L总星数.UIText.Font =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("分享按钮.png", _c => TB分享.Texture =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("音效按钮(关).png", _c => CB音效.SourceNormal =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("音效按钮.png", _c => CB音效.SourceClicked =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("游戏名称.png", _c => TBLogo.Texture =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("关卡背景.png", _c => TB背景.Texture =  _c));
        yield return LoadAsync(Content.LoadAsync<TEXTURE>("随机关卡按钮.png", _c => TB随机挑战.Texture =  _c));
        // MyLoading contains no yield, so this call runs its whole layout at once and returns
        // null, leaving nothing more to yield.
        var c = MyLoading();
        if (c != null)
            foreach (var item in c)
                yield return item;
    }

    public S选关()
    {
        Initialize();
        //所有过关的关卡都会被缓存
        关卡缓存 = new S关卡[SHome.NUM];

        // Runs the sweep effect from SHome over the random-challenge button.
        SHome.扫光特效(SHome._扫光[1], TB随机挑战, 1f, 2f);
        CB音效.CheckedChanged += CB音效_CheckedChanged;
        TB随机挑战.Clicked += TB随机挑战_Clicked;
        CB音效.EffectScale(SHome.Min);
        TB分享.EffectScale(SHome.Min);
        TB随机挑战.EffectScale(SHome.Min);
        // These three controls get the click sound and press-scale effect set up in SHome.
        SHome.AUDIOPlay(CB音效);
        SHome.AUDIOPlay(TB分享);
        SHome.AUDIOPlay(TB随机挑战);
    }

    private void TB随机挑战_Clicked(UIElement sender, Entry e)
    {
        //将能选的关卡提取
        List<int> L进度 = new List<int>();
        // Every slot must already hold a tile, which MyLoading guarantees after the first load.
        foreach (var c in 关卡缓存)
        {
            //如果没过关
            if (!SHome.GameDic.ContainsKey(c._ID))
                if (c._ID > 99)
                {
                    L进度.Add(c._ID);
                }
        }

        int q;
        //如果有没过的关卡
        if (L进度.Count > 0)
        {
            // q indexes the candidate list, not the cache; for candidates [101, 150], q is 0 or 1.
            q = _RANDOM.Next(0, L进度.Count);
        }
        else
        {
            // With no uncleared candidates, q is a cache index from 100 to NUM - 1, i.e. level IDs
            // 101 to NUM, the same range as the ID > 99 filter.
            q = _RANDOM.Next(100, SHome.NUM);
        }


        // A candidate ID is converted back to its slot: ID 150 opens 关卡缓存[149].
        if (L进度.Count > 0)
            s_Tap(关卡缓存[L进度[q] - 1], e);
        else
            s_Tap(关卡缓存[q], e);
    }

    private void CB音效_CheckedChanged(Button sender, Entry e)
    {
        // The checkbox means sound on, so unchecking it mutes.
        __AUDIO.Mute = !CB音效.Checked;
    }

    IEnumerable<ICoroutine> MyLoading()
    {
        //刷新音效按钮
        CB音效.Checked = !__AUDIO.Mute;
        #region TB211016111703
        // The scroll offset is reset and the panel emptied so each reload re-adds every tile in
        // order.
        P容器.OffsetY = 0;
        P容器.Clear();
        S关卡 c;
        float Y坐标 = 20;
        float 间距 = 20;
        const float 边距 = 20;
        int rr = 3;
        for (int i = SHome.NUM - 1; i >= 0; i--) //这里的x,y特地反过来，为了兼容minSTD垂直排列的算法
        {
            if (关卡缓存[i] == null)
            {
                c = new S关卡();
                c.EffectScale(SHome.Min);
                c.Tap += s_Tap;
                关卡缓存[i] = c;
            }
            else
            {
                c = 关卡缓存[i];
            }
            // rr runs 3, 2, 1, 0 and then resets, giving four columns; for a tile width of 100, rr
            // = 3 gives X = 3 * 120 + 20 = 380.
            c.X = (rr * (c.Width + 间距)) + 边距;
            c.Y = Y坐标;
            c._ID = i + 1;
            c.L关卡.Text = c._ID.ToString();

            // Cleared levels show their star and hide the video marker; level 1 (i == 0) never
            // shows the marker.
            if (SHome.GameDic.Count > 0) //已经通关的关卡就增加星星
                if (SHome.GameDic.ContainsKey(c._ID))
                {
                    c.TB看视频.Visible = false;
                    c.CB星星.Checked = true;
                }
            if (i == 0)
                c.TB看视频.Visible = false;

            P容器.Add(Entry.ShowDialogScene<S关卡>(c, EState.DEACTIVE)); //计算宽高等数据
            rr--;
            // After the fourth tile of a row, Y moves down by one tile height plus the 20 spacing.
            if (rr < 0)
            {
                Y坐标 += c.Height + 间距;
                rr = 3;
            }
        }
        ///设置布局模式
        P容器.LayoutMode = ELayoutMode.EXTENSION_RIGHT_UP;
        // Default scroll position is level 1's row, kept when no later match is found.
        P容器.OffsetY = 关卡缓存[0].Y;

        // Finds the first uncleared level right after a cleared one; it is the next one to play,
        // so its video marker is hidden and the panel scrolls to it, or to level To when To is
        // set.
        for (int i = 1; i < 关卡缓存.Length; i++)
            if (关卡缓存[i - 1].CB星星.Checked && !关卡缓存[i].CB星星.Checked)
            {
                //看视频的设置代码
                关卡缓存[i].TB看视频.Visible = false;
                if (To != -1)
                {
                    P容器.OffsetY = 关卡缓存[To - 1].Y;
                    To = -1;
                }
                else
                    P容器.OffsetY = 关卡缓存[i].Y;
                break;
            }
        #endregion
        return null;
    }






    void s_Tap(UIElement sender, Entry e)
    {
        // Only S关卡 tiles are wired to this handler, so the cast holds for both taps and random
        // picks.
        S关卡 c = (S关卡)sender;
        if (c.TB看视频.Visible)
        {
            _LOG.Debug("需要看广告后进行");
        }
        // The start-game scene is opened through SHome and then receives the chosen level ID.
        var q = e.GetScene<SHome>();
        var x = (S开始游戏)q.Show(ShowUI.S开始游戏);
        x._ID = c._ID;
    }




    private void Show(UIScene __scene)
    {
    }
    protected override void InternalUpdate(Entry e)
    {
        base.InternalUpdate(e);
        // The star total is refreshed every frame from the number of cleared levels.
        L总星数.Text = SHome.GameDic.Count + "";
    }
}


/// <summary>
/// Scene keys passed to SHome.Show.
/// </summary>
public enum ShowUI
{
    S选关,
    S开始游戏 ,
}
public enum EMove {
	LEFT,
	DOWN,
	RIGHT,
	UP,
}
