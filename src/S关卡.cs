/*
 * Builds a level card scene with a star checkbox, a video icon and a level-number label, laid out
 * in Initialize and filled by Loading. Loading fetches each texture and the label font in turn,
 * then runs MyLoading, which starts loading two fonts into static fields shared by every card.
 * Each update shows either the star or the video icon and picks the label font to match, so
 * TB看视频.Visible drives the card's look.
 */
using System.Collections.Generic;
using EntryEngine.UI;
using EntryEngine;

public partial class S关卡 : UIScene
{
    public int _ID;

    public CheckBox CB星星 = new CheckBox();
    public TextureBox TB看视频 = new TextureBox();
    public Label L关卡 = new Label();
}
public partial class S关卡 : UIScene
{
    /// <summary>
    /// These fonts are shared by all cards; a card's MyLoading starts a load only while the field
    /// is still null.
    /// </summary>
    public static FONT _NotFont;
    public static FONT _DefaultFont;

    private void Initialize()
    {
        this.Name = "S关卡";
        this.Clip = new EntryEngine.RECT { X = 0f, Y = 0f, Width = 179f, Height = 214f };
        CB星星.Name = "CB星星";
        CB星星.Clip = new EntryEngine.RECT { X = 57f, Y = 107f, Width = 0f, Height = 0f };
        CB星星.UIText = new EntryEngine.UI.UIText();
        CB星星.UIText.Text = "";
        CB星星.UIText.FontColor = new EntryEngine.COLOR { A = 255, R = 255, G = 255, B = 255 };
        CB星星.UIText.TextAlignment = EntryEngine.UI.EPivot.MiddleRight;
        CB星星.UIText.TextShader = null;
        CB星星.UIText.Stroke = null;
        CB星星.UIText.Padding.X = 0f;
        CB星星.UIText.Padding.Y = 0f;
        CB星星.UIText.FontSize = 16f;
        this.Add(CB星星);
        TB看视频.Name = "TB看视频";
        TB看视频.Clip = new EntryEngine.RECT { X = 64f, Y = 111.5f, Width = 0f, Height = 0f };
        this.Add(TB看视频);
        L关卡.Name = "L关卡";
        L关卡.Clip = new EntryEngine.RECT { X = 89.5f, Y = 66.375f, Width = 0f, Height = 0f };
        L关卡.Pivot = EntryEngine.UI.EPivot.MiddleCenter;
        L关卡.UIText = new EntryEngine.UI.UIText();
        L关卡.UIText.Text = "001";
        L关卡.UIText.FontColor = new EntryEngine.COLOR { A = 255, R = 255, G = 255, B = 255 };
        L关卡.UIText.TextAlignment = EntryEngine.UI.EPivot.MiddleCenter;
        L关卡.UIText.TextShader = null;
        L关卡.UIText.Stroke = null;
        L关卡.UIText.Padding.X = 0f;
        L关卡.UIText.Padding.Y = 0f;
        L关卡.UIText.FontSize = 32.66667f;
        L关卡.Text = "001";
        this.Add(L关卡);
        this.PhaseShowing += Show;
    }

    protected override IEnumerable<ICoroutine> Loading()
    {
        ICoroutine ___async;
        ___async = LoadAsync(Content.LoadAsync<TEXTURE>("关卡卡片背景.png", c => Background = c));
        // A load that is null or already finished is not yielded, so the next asset starts at
        // once.
        if (___async != null && !___async.IsEnd)
            yield return ___async;
        ___async = LoadAsync(Content.LoadAsync<TEXTURE>("待挑战星.png", c => CB星星.SourceNormal = c));
        if (___async != null && !___async.IsEnd)
            yield return ___async;
        ___async = LoadAsync(Content.LoadAsync<TEXTURE>("过关星.png", c => CB星星.SourceClicked = c));
        if (___async != null && !___async.IsEnd)
            yield return ___async;
        ___async = LoadAsync(Content.LoadAsync<TEXTURE>("看视频图标.png", c => TB看视频.Texture = c));
        if (___async != null && !___async.IsEnd)
            yield return ___async;
        ___async = LoadAsync(Content.LoadAsync<FONT>("能挑战关卡数.tfont", c => L关卡.UIText.Font = c));
        if (___async != null && !___async.IsEnd)
            yield return ___async;

        // MyLoading returns null, so the coroutine ends here.
        var temp = this.MyLoading();
        if (temp == null)
            yield break;
        foreach (var item in temp)
            yield return item;
    }
    private void Show(UIScene __scene)
    {

    }
}


public partial class S关卡 : UIScene
{
    public S关卡()
    {
        Initialize();
        // Event handling is turned off on the checkbox, so it only displays the star state.
        CB星星.Eventable = false;//这个控件接受不到事件

        // Passes the first entry of SHome._扫光, the video icon, 4 and 2 to SHome.扫光特效.
        SHome.扫光特效(SHome._扫光[0], TB看视频, 4, 2);
    }

    private IEnumerable<ICoroutine> MyLoading()
    {
        // These loads are started but not awaited; each field is set when its callback runs and
        // stays null until then.
        if (_NotFont == null)
            Content.LoadAsync<FONT>("未能挑战关卡数.tfont", f => _NotFont = f);
        if (_DefaultFont == null)
            Content.LoadAsync<FONT>("能挑战关卡数.tfont", f => _DefaultFont = f);
        return null;
    }

    protected override void InternalUpdate(Entry e)
    {
        base.InternalUpdate(e);

        CB星星.Visible = !TB看视频.Visible;//星星和挑战视频图标二选一
        // This runs every update, so the label font follows the icon; before the static fonts
        // finish loading, the assigned font is null.
        if (TB看视频.Visible)//没有挑战次数了
            L关卡.Font = _NotFont;
        else//可以挑战
            L关卡.Font = _DefaultFont;
    }

}
