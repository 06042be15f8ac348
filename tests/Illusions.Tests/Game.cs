/*
 * Builds the program's form inside the test process and runs its set-up steps in order, then feeds
 * it frames, keys and mouse positions through its non-public handlers. It reads the player and the
 * overlay text back through reflection. Tests in this assembly run one at a time, since they share
 * the static WorldLive.Exit flag and the process's current directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using WindowsApplication1;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Illusions.Tests
{
    /// <summary>
    /// Starts the program as DisplayForm.Main does, without Application.Run, and drives it through the
    /// form's own paint, key and mouse handlers.
    /// </summary>
    class Game
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        public DisplayForm Form;
        public WorldLive World;

        public Game()
        {
            // Relative file paths resolve against the current directory, so it is set to the test
            // output folder before anything is loaded.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // Exit is static, so a previous test may have left it set.
            WorldLive.Exit = false;
            Form = new DisplayForm();
            Microsoft.DirectX.Direct3D.Device device = null;
            LoadingStage.InitializeDevice(ref device, Form);
            // The device goes into the form's non-public field before the set-up calls below run
            // on the form.
            typeof(DisplayForm).GetField("device", Hidden).SetValue(Form, device);
            Call("SetUpCamera");
            Call("LoadMeshes");
            Call("InitializeFont");
            World = (WorldLive)Get("WorldLive");
        }

        public GameObject Player
        {
            get { return World.MovingGameObjects[0]; }
        }

        public object Get(string field)
        {
            return typeof(DisplayForm).GetField(field, Hidden).GetValue(Form);
        }

        public void Call(string method, params object[] args)
        {
            // GetMethod gives null for an unknown name, so a misspelt name fails as a
            // NullReferenceException. An exception thrown inside the method arrives wrapped in a
            // TargetInvocationException.
            typeof(DisplayForm).GetMethod(method, Hidden).Invoke(Form, args);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Call("OnPaint", new PaintEventArgs(Graphics.FromImage(new Bitmap(1, 1)), Rectangle.Empty));
            }
        }

        public void Key(Keys key, bool down)
        {
            Call(down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
        }

        public void MouseTo(int x, int y)
        {
            // Positions are absolute. The input stub turns the difference between consecutive
            // positions into movement, so its first position after a start, MouseLeave or focus
            // loss only sets the starting point.
            Call("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        /// <summary>
        /// Puts the player at a place with a heading, as if it had walked there.
        /// </summary>
        public void Place(float x, float y, float z, float angleY)
        {
            Player.Position = Player.PreCalcPosition = new Vector3(x, y, z);
            Player.AngleY = angleY;
        }

        public string Overlay
        {
            get { return ((IConsole)Get("IConsole")).DisplayText; }
        }
    }
}
