// Stand-in for EntryEngine's renderer and audio device: nothing is shown or heard. GRAPHICS records what a frame
// draws (what and where) so that the host can print it; __AUDIO writes the sounds it is asked to play to the log.
using System.Collections.Generic;

namespace EntryEngine
{
    public class TEXTURE
    {
        public static TEXTURE Pixel = new TEXTURE("Pixel", 1, 1);
        public string Name { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
        public TEXTURE(string name, float width, float height)
        {
            Name = name;
            Width = width;
            Height = height;
        }
    }
    public class FONT
    {
        public string Name { get; private set; }
        public FONT(string name)
        {
            Name = name;
        }
    }
    public class GRAPHICS
    {
        Stack<RECT> clips = new Stack<RECT>();
        public VECTOR2 GraphicsSize;
        /// <summary>what the last frame drew, back to front</summary>
        public List<string> Drawn = new List<string>();
        public RECT CurrentGraphics
        {
            get { return clips.Count > 0 ? clips.Peek() : new RECT(0, 0, GraphicsSize.X, GraphicsSize.Y); }
        }
        public void Begin(RECT clip)
        {
            clips.Push(clip);
        }
        public void End()
        {
            clips.Pop();
        }
        public void Draw(TEXTURE texture, RECT area)
        {
            Record(texture == null ? "?" : texture.Name, area);
        }
        public void Draw(TEXTURE texture, VECTOR2 position)
        {
            Draw(texture, new RECT(position.X, position.Y, texture.Width, texture.Height));
        }
        /// <summary>what falls outside the current clip is not drawn</summary>
        internal void Record(string what, RECT area)
        {
            if (area.Intersects(CurrentGraphics))
                Drawn.Add(string.Format("{0} {1},{2} {3}x{4}", what, area.X, area.Y, area.Width, area.Height));
        }
    }
    public static class __AUDIO
    {
        public static bool Mute;
        public static void PlaySound(string name)
        {
            if (!Mute)
                _LOG.Debug("sound: " + name);
        }
        public static void StopVoice(object owner)
        {
        }
    }
}
