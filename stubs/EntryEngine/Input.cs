// Stand-in for EntryEngine's input devices: pointer and keyboard state, fed by the host once a frame.
using System.Collections.Generic;

namespace EntryEngine
{
    public enum PCKeys
    {
        A,
        S,
    }
    public class INPUT
    {
        public Pointer Pointer = new Pointer();
        public Keyboard Keyboard = new Keyboard();
    }
    /// <summary>button 0 is the left one, 1 the right one</summary>
    public class Pointer
    {
        bool[] pressed = new bool[2], last = new bool[2];
        public VECTOR2 Position { get; private set; }
        /// <summary>where the last press began</summary>
        public VECTOR2 ClickPosition { get; private set; }
        /// <summary>the move since the last frame</summary>
        public VECTOR2 DeltaPosition { get; private set; }

        public void Update(VECTOR2 position, bool left, bool right)
        {
            DeltaPosition = position - Position;
            Position = position;
            last = pressed;
            pressed = new bool[] { left, right };
            if (IsClick(0) || IsClick(1))
                ClickPosition = position;
        }
        /// <summary>true on the frame the button goes down</summary>
        public bool IsClick(int button = 0)
        {
            return pressed[button] && !last[button];
        }
        public bool IsPressed(int button)
        {
            return pressed[button];
        }
    }
    public class Keyboard
    {
        List<PCKeys> pressed = new List<PCKeys>(), last = new List<PCKeys>();
        public bool Ctrl { get; private set; }

        public void Update(bool ctrl, params PCKeys[] keys)
        {
            Ctrl = ctrl;
            last = pressed;
            pressed = new List<PCKeys>(keys);
        }
        /// <summary>true on the frame the key goes down</summary>
        public bool IsClick(PCKeys key)
        {
            return pressed.Contains(key) && !last.Contains(key);
        }
    }
}
