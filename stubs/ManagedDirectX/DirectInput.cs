// Stand-in for Managed DirectX (DirectInput), which these machines can't run: the keyboard and mouse
// devices read the key and mouse events of the window given to SetCooperativeLevel. In the
// foreground level a device is unacquired when that window loses the focus, and reading it then
// throws until Acquire is called again.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    public enum Key { Escape, Space, LeftArrow, RightArrow, UpArrow, DownArrow }

    [Flags]
    public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }

    public static class SystemGuid
    {
        public static readonly Guid Keyboard = Guid.NewGuid();
        public static readonly Guid Mouse = Guid.NewGuid();
    }

    public class InputException : Exception
    {
        public InputException(string message) : base(message)
        {
        }
    }

    public class KeyboardState
    {
        HashSet<Key> held;

        internal KeyboardState(HashSet<Key> held)
        {
            this.held = held;
        }

        public bool this[Key key]
        {
            get { return held.Contains(key); }
        }
    }

    /// <summary>
    /// X and Y are the pointer's movement since the last read, as with a relative mouse.
    /// </summary>
    public struct MouseState
    {
        int x, y;

        internal MouseState(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }
    }

    public class Device
    {
        static readonly Dictionary<Keys, Key> keyMap = new Dictionary<Keys, Key>
        {
            { Keys.Escape, Key.Escape }, { Keys.Space, Key.Space }, { Keys.Left, Key.LeftArrow },
            { Keys.Right, Key.RightArrow }, { Keys.Up, Key.UpArrow }, { Keys.Down, Key.DownArrow }
        };

        Guid deviceGuid;
        HashSet<Key> held = new HashSet<Key>();
        bool pointerSeen, acquired;
        int lastX, lastY, movedX, movedY;

        public Device(Guid deviceGuid)
        {
            this.deviceGuid = deviceGuid;
        }

        public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags)
        {
            if ((flags & CooperativeLevelFlags.Foreground) != 0)
            {
                // Das Fenster verliert den Fokus: die Eingabe geht verloren
                parent.LostFocus += delegate(object sender, EventArgs e)
                {
                    acquired = false;
                    held.Clear();
                    pointerSeen = false;
                    movedX = 0;
                    movedY = 0;
                };
            }
            if (deviceGuid == SystemGuid.Keyboard)
            {
                parent.KeyDown += delegate(object sender, KeyEventArgs e)
                {
                    if (keyMap.ContainsKey(e.KeyCode)) held.Add(keyMap[e.KeyCode]);
                };
                parent.KeyUp += delegate(object sender, KeyEventArgs e)
                {
                    if (keyMap.ContainsKey(e.KeyCode)) held.Remove(keyMap[e.KeyCode]);
                };
            }
            else
            {
                parent.MouseMove += delegate(object sender, MouseEventArgs e)
                {
                    if (pointerSeen)
                    {
                        movedX += e.X - lastX;
                        movedY += e.Y - lastY;
                    }
                    pointerSeen = true;
                    lastX = e.X;
                    lastY = e.Y;
                };
                // Wo der Zeiger wieder hereinkommt, beginnt die Bewegung neu
                parent.MouseLeave += delegate(object sender, EventArgs e)
                {
                    pointerSeen = false;
                };
            }
        }

        public void Acquire()
        {
            acquired = true;
        }

        public KeyboardState GetCurrentKeyboardState()
        {
            if (!acquired) throw new InputException("The keyboard is not acquired");
            return new KeyboardState(new HashSet<Key>(held));
        }

        public MouseState CurrentMouseState
        {
            get
            {
                if (!acquired) throw new InputException("The mouse is not acquired");
                MouseState state = new MouseState(movedX, movedY);
                movedX = 0;
                movedY = 0;
                return state;
            }
        }
    }
}
