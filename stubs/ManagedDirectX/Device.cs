// Stand-in for Managed DirectX (Direct3D), which these machines can't run: a plain renderer that
// rasterises nothing. Clear fills a back buffer of the window's size, Font.DrawText writes into it,
// Present shows it in the window and waits for the next 1/60 s like a display's refresh.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware, Reference, Software }
    [Flags]
    public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    public enum Format { Unknown, X8R8G8B8 }
    public enum SwapEffect { Discard, Flip, Copy }
    public enum DepthFormat { Unknown, D16 }
    public enum FogMode { None, Exp, Exp2, Linear }
    public enum LightType { Point, Spot, Directional }
    public enum TextureFilter { None, Point, Linear, Anisotropic }
    public enum TextureAddress { Wrap, Mirror, Clamp }
    public enum Blend { Zero, One, SourceAlpha, InvSourceAlpha }
    [Flags]
    public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }

    public class PresentParameters
    {
        public bool Windowed;
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public SwapEffect SwapEffect;
        public DepthFormat AutoDepthStencilFormat;
        public bool EnableAutoDepthStencil;
    }

    public class RenderStates
    {
        public bool Lighting;
        public Color FogColor;
        public float FogStart;
        public float FogEnd;
        public float FogDensity;
        public bool FogEnable;
        public FogMode FogVertexMode;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public Color Ambient;
        public bool AlphaBlendEnable;
    }

    public class Light
    {
        public LightType Type;
        public Color Diffuse;
        public Vector3 Direction;
        public bool Enabled;

        /// <summary>
        /// Does nothing here; in Managed DirectX it passes the light's settings to the device.
        /// </summary>
        public void Update()
        {
        }
    }

    /// <summary>
    /// Numbered states such as Lights[i] and SamplerState[i], made on first use.
    /// </summary>
    public class StateList<T> where T : class, new()
    {
        T[] states = new T[8];

        public T this[int index]
        {
            get
            {
                if (states[index] == null)
                {
                    states[index] = new T();
                }
                return states[index];
            }
        }
    }

    public class Sampler
    {
        public TextureFilter MinFilter;
        public TextureFilter MagFilter;
        public TextureAddress AddressU;
        public TextureAddress AddressV;
    }

    public class Transforms
    {
        public Matrix World;
        public Matrix View;
        public Matrix Projection;
    }

    public class Device
    {
        public RenderStates RenderState = new RenderStates();
        public StateList<Light> Lights = new StateList<Light>();
        public StateList<Sampler> SamplerState = new StateList<Sampler>();
        public Transforms Transform = new Transforms();
        public Material Material;

        Control window;
        internal Bitmap BackBuffer;
        Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// The adapter, device type, flags and presentation parameters are ignored and only the
        /// window is kept, whereas a real Direct3D device is created from them.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
        {
            window = renderWindow;
        }

        /// <summary>
        /// Binds nothing in this stub, whereas the real device sets the texture for that stage.
        /// </summary>
        public void SetTexture(int stage, Texture texture)
        {
        }

        /// <summary>
        /// Unlike Direct3D, the flags, depth and stencil are ignored and only the colour is
        /// cleared, into a bitmap that is made again whenever the window's client size changes.
        /// </summary>
        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
            Size size = window.ClientSize;
            if (BackBuffer == null || BackBuffer.Size != size)
            {
                BackBuffer = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
            }
            using (Graphics g = Graphics.FromImage(BackBuffer))
            {
                g.Clear(color);
            }
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void Present()
        {
            if (BackBuffer != null && window.IsHandleCreated)
            {
                using (Graphics g = window.CreateGraphics())
                {
                    g.DrawImageUnscaled(BackBuffer, 0, 0);
                }
            }
            long period = Stopwatch.Frequency / 60;
            long wait = period - clock.ElapsedTicks % period;
            Thread.Sleep((int)(wait * 1000 / Stopwatch.Frequency));
        }
    }

    public class Sprite
    {
    }

    public class Font
    {
        Device device;
        System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.device = device;
            this.font = font;
        }

        public int DrawText(Sprite sprite, string text, Point pos, Color color)
        {
            if (device.BackBuffer == null)
            {
                return 0;
            }
            using (Graphics g = Graphics.FromImage(device.BackBuffer))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, font, brush, pos);
                return (int)g.MeasureString(text, font).Height;
            }
        }
    }
}
