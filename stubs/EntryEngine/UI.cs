// Stand-in for EntryEngine.UI: the UI tree, its events and its drawing, written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EntryEngine.UI
{
    public delegate void DUpdate<T>(T sender, Entry e);
    /// <summary>high nibble: 0 top, 1 middle; low nibble: 0 left, 1 center, 2 right</summary>
    public enum EPivot
    {
        TopLeft = 0x00,
        MiddleLeft = 0x10,
        MiddleCenter = 0x11,
        MiddleRight = 0x12,
    }
    public enum EDragMode
    {
        None,
        Vertical,
    }
    public enum ELayoutMode
    {
        EXTENSION_RIGHT_UP,
    }
    public class UIText
    {
        public string Text = "";
        public COLOR FontColor;
        public EPivot TextAlignment;
        public object TextShader;
        public object Stroke;
        public VECTOR2 Padding;
        public float FontSize;
        public FONT Font;
    }
    public static class UIStyle
    {
        /// <summary>a drawing effect (scaled while pressed): the renderer stand-in shows nothing of it</summary>
        public static void EffectScale(this UIElement element, float scale)
        {
        }
    }
    public class UIElement
    {
        internal List<UIElement> childs = new List<UIElement>();
        /// <summary>the left press began on this element</summary>
        protected bool pressed;
        public string Name;
        public RECT Clip;
        public EPivot Pivot;
        public COLOR Color;
        public bool Visible = true;
        public bool Eventable = true;
        public UIElement Parent { get; private set; }
        /// <summary>a press and a release of the left button on this element</summary>
        public event DUpdate<UIElement> Clicked;
        /// <summary>a click with little move between the press and the release</summary>
        public event DUpdate<UIElement> Tap;
        public event Action<UIElement, GRAPHICS, Entry> DrawAfterEnd;

        public float X { get { return Clip.X; } set { Clip.X = value; } }
        public float Y { get { return Clip.Y; } set { Clip.Y = value; } }
        /// <summary>a zero size takes the size of what the element shows</summary>
        public float Width { get { return Clip.Width != 0 ? Clip.Width : ContentSize.X; } }
        public float Height { get { return Clip.Height != 0 ? Clip.Height : ContentSize.Y; } }
        protected virtual VECTOR2 ContentSize { get { return new VECTOR2(); } }
        /// <summary>the area on screen: pivot applied, within its parents, less a Panel's OffsetY</summary>
        public RECT ViewClip
        {
            get
            {
                var rect = new RECT(X - Width * ((int)Pivot & 15) / 2, Y - Height * ((int)Pivot >> 4) / 2, Width, Height);
                if (Parent == null)
                    return rect;
                var parent = Parent.ViewClip;
                var panel = Parent as Panel;
                return rect + new VECTOR2(parent.X, parent.Y - (panel == null ? 0 : panel.OffsetY));
            }
        }
        internal virtual bool IsShown { get { return Visible; } }

        /// <summary>a scene added here is no longer shown on its own</summary>
        public void Add(UIElement child)
        {
            if (child.Parent != null)
                child.Parent.childs.Remove(child);
            else if (Entry.Instance != null)
                Entry.Instance.scenes.Remove(child as UIScene);
            child.Parent = this;
            childs.Add(child);
        }
        internal void Remove(UIElement child)
        {
            childs.Remove(child);
            child.Parent = null;
        }
        public void Clear()
        {
            foreach (var child in childs.ToArray())
                Remove(child);
        }
        bool Hit(VECTOR2 point)
        {
            return ViewClip.Contains(point) && (Parent == null || Parent.Hit(point));
        }

        internal void Event(Entry e)
        {
            if (IsShown)
                InternalEvent(e);
        }
        /// <summary>children front to back, then this element's own click</summary>
        protected virtual void InternalEvent(Entry e)
        {
            foreach (var child in childs.ToArray().Reverse())
                child.Event(e);
            if (!Eventable)
                return;
            var pointer = e.INPUT.Pointer;
            if (pointer.IsClick(0))
                pressed = Hit(pointer.Position);
            else if (pressed && !pointer.IsPressed(0))
            {
                pressed = false;
                if (!Hit(pointer.Position))
                    return;
                OnClicked(e);
                var move = pointer.Position - pointer.ClickPosition;
                if (Tap != null && Math.Abs(move.X) + Math.Abs(move.Y) < 10)
                    Tap(this, e);
            }
        }
        protected virtual void OnClicked(Entry e)
        {
            if (Clicked != null)
                Clicked(this, e);
        }
        internal virtual void Update(Entry e)
        {
            InternalUpdate(e);
        }
        protected virtual void InternalUpdate(Entry e)
        {
            foreach (var child in childs.ToArray())
                child.Update(e);
        }
        internal void Draw(GRAPHICS spriteBatch, Entry e)
        {
            if (!IsShown)
                return;
            InternalDraw(spriteBatch, e);
            // a Panel's children are drawn within its area
            if (this is Panel)
                spriteBatch.Begin(ViewClip);
            foreach (var child in childs.ToArray())
                child.Draw(spriteBatch, e);
            if (this is Panel)
                spriteBatch.End();
            InternalDrawAfter(spriteBatch, e);
            if (DrawAfterEnd != null)
                DrawAfterEnd(this, spriteBatch, e);
        }
        protected virtual void InternalDraw(GRAPHICS spriteBatch, Entry e)
        {
        }
        protected virtual void InternalDrawAfter(GRAPHICS spriteBatch, Entry e)
        {
        }
    }
    public class TextureBox : UIElement
    {
        public TEXTURE Texture;
        protected override VECTOR2 ContentSize
        {
            get { return Texture == null ? new VECTOR2() : new VECTOR2(Texture.Width, Texture.Height); }
        }
        protected override void InternalDraw(GRAPHICS spriteBatch, Entry e)
        {
            if (Texture != null)
                spriteBatch.Draw(Texture, ViewClip);
        }
    }
    public class Button : UIElement
    {
        public UIText UIText = new UIText();
        public string Text { get { return UIText.Text; } set { UIText.Text = value; } }
        public FONT Font { get { return UIText.Font; } set { UIText.Font = value; } }
        protected override VECTOR2 ContentSize
        {
            get { return new VECTOR2(Text.Length * UIText.FontSize / 2, UIText.FontSize); }
        }
        protected override void InternalDraw(GRAPHICS spriteBatch, Entry e)
        {
            if (Text != "")
                spriteBatch.Record("\"" + Text + "\"", ViewClip);
        }
    }
    public class Label : Button
    {
    }
    public class CheckBox : Button
    {
        public bool Checked;
        public TEXTURE SourceNormal;
        public TEXTURE SourceClicked;
        public event DUpdate<Button> CheckedChanged;
        protected override VECTOR2 ContentSize
        {
            get { return SourceNormal == null ? base.ContentSize : new VECTOR2(SourceNormal.Width, SourceNormal.Height); }
        }
        /// <summary>a click toggles Checked</summary>
        protected override void OnClicked(Entry e)
        {
            Checked = !Checked;
            if (CheckedChanged != null)
                CheckedChanged(this, e);
            base.OnClicked(e);
        }
        protected override void InternalDraw(GRAPHICS spriteBatch, Entry e)
        {
            var source = Checked ? SourceClicked : SourceNormal;
            if (source != null)
                spriteBatch.Draw(source, ViewClip);
            base.InternalDraw(spriteBatch, e);
        }
    }
    public class Panel : UIElement
    {
        float offsetY;
        public EDragMode DragMode;
        public float DragInertia;
        public ELayoutMode LayoutMode;
        /// <summary>how far the content is scrolled up, kept within the content</summary>
        public float OffsetY
        {
            get { return offsetY; }
            set
            {
                var bottom = childs.Count == 0 ? 0 : childs.Max(c => c.Y + c.Height);
                offsetY = Math.Max(0, Math.Min(value, bottom - Height));
            }
        }
        /// <summary>a drag that began on the panel scrolls it</summary>
        protected override void InternalEvent(Entry e)
        {
            base.InternalEvent(e);
            var pointer = e.INPUT.Pointer;
            if (pressed && DragMode == EDragMode.Vertical && pointer.IsPressed(0) && !pointer.IsClick(0))
                OffsetY -= pointer.DeltaPosition.Y;
        }
    }
    public class UIScene : UIElement
    {
        COROUTINE loading;
        COROUTINE running;
        public TEXTURE Background;
        public EState State;
        public EContent ContentType;
        /// <summary>raised when the scene's loading has ended</summary>
        public event Action<UIScene> PhaseShowing;
        public Entry Entry { get { return Entry.Instance; } }
        public ContentManager Content { get { return Entry._ContentManager; } }
        protected override VECTOR2 ContentSize
        {
            get { return Background == null ? new VECTOR2() : new VECTOR2(Background.Width, Background.Height); }
        }
        /// <summary>a scene takes events, updates and draws only when its loading has ended</summary>
        internal override bool IsShown { get { return base.IsShown && loading == null; } }

        internal void StartLoading()
        {
            loading = new COROUTINE(Loading());
            running = null;
        }
        protected virtual IEnumerable<ICoroutine> Loading()
        {
            yield break;
        }
        protected virtual IEnumerable<ICoroutine> Running()
        {
            yield break;
        }
        protected ICoroutine LoadAsync(ICoroutine async)
        {
            return async;
        }
        /// <summary>
        /// This stub ignores dispose: it only takes the scene off the screen or out of its parent,
        /// and leaves its content and coroutines as they are, whereas EntryEngine's Close also
        /// disposes the scene when dispose is true.
        /// </summary>
        public void Close(bool dispose)
        {
            Entry.Instance.scenes.Remove(this);
            if (Parent != null)
                Parent.Remove(this);
        }
        internal override void Update(Entry e)
        {
            if (loading != null)
            {
                loading.Update(e.GameTime.ElapsedSecond);
                if (!loading.IsEnd)
                    return;
                loading = null;
                if (PhaseShowing != null)
                    PhaseShowing(this);
                running = new COROUTINE(Running());
            }
            if (running != null)
                running.Update(e.GameTime.ElapsedSecond);
            base.Update(e);
        }
        protected override void InternalDraw(GRAPHICS spriteBatch, Entry e)
        {
            if (Background != null)
                spriteBatch.Draw(Background, ViewClip);
        }
    }
}
