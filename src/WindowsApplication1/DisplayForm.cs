/*
 * Runs the game window. Main creates the Direct3D device, camera, scene and font, then hands the
 * form to Application.Run. OnPaint is the frame loop: each pass lets every moving object's
 * PositionUpdater compute its next position and runs the WorldLive steps for interceptions,
 * masters and precalculated positions. It then renders all objects plus timing text and
 * invalidates the form to trigger the next pass. LoadMeshes builds the whole scene once, including
 * an elevator and a door tied to masters added to WorldLive.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Illusions;

namespace WindowsApplication1
{
    public class DisplayForm : Form
    {
        /// <summary>
        /// Created by LoadingStage.InitializeDevice through a ref argument; the font and every
        /// loaded GameObjectType use it.
        /// </summary>
        private Microsoft.DirectX.Direct3D.Device device = null; // Our rendering device
        private IConsole IConsole;
        GameObject ViewPoint;
        GameObject Door;
        GameObject Scraper;
        GameObjectType Floor;
        GameObjectType Cube;
        GameObjectType Cube2;
        GameObjectType Strasse;
        GameObjectType Strasse_Kreuzung;
        GameObjectType Player;
        GameObjectType Shot;
        GameObjectType DoorHightech;
        GameObjectType WindowWide;
        GameObjectType ElevatorPlattform;
        GameObjectType ElevatorController;
        GameObjectType ElevatorPanel;
        GameObjectType ElevatorCave;

        GameObject E_Contr;
        GameObject E_Plattf;

        Master_Elevator ME;
        Master_Door MD;

        private System.ComponentModel.Container components = null;

        private float scaling = 1;
        private float gamespeed = 0.04f;
        private bool exceptFrontGoing = false;

        WorldLive WorldLive = new WorldLive();

        private Microsoft.DirectX.DirectInput.Device keyb = null;
        private Microsoft.DirectX.DirectInput.Device mouse = null;

        private Microsoft.DirectX.Direct3D.Font text = null; //Zum Rendern von Texten (wie FPS)

        private float angleY = 0;
        private float angleX = 0;

        string displayText = "";
        /// <summary>
        /// Opaque and AllPaintingInWmPaint stop Windows from erasing the background, so each
        /// frame's client area is filled only by the Direct3D clear and Present in OnPaint.
        /// </summary>
        public DisplayForm()// Konstruktor
        {
            InitializeComponent();
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// Needs the device, so Main calls it only after InitializeDevice. The 8-point Arial font
        /// draws the timing text.
        /// </summary>
        private void InitializeFont()
        {
            System.Drawing.Font DrawFont = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);

            text = new Microsoft.DirectX.Direct3D.Font(device, DrawFont);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a 45 degree field of view, a 4:3 aspect and depth clipping at 10 and 5000 units.
        /// Player movement reaches the screen through each object's world matrix in
        /// GameObject.Render, which places objects relative to the viewer.
        /// </summary>
        private void SetUpCamera()
        {
            //Einrichtung der 3D-Szene - Projektion und View koennen mit Hilfe dieser Funktionen manipuliert werden
            device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 4, (float)4 / 3, 10.0f, 5000.0f);
            device.Transform.View = Matrix.LookAtLH(new Vector3(0, 1, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 1));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Checked first so that no updates or drawing happen after exit is requested.
            if (WorldLive.Exit == true)
            {
                Application.Exit();
                return;
            }


            // Cleared each frame; the timings below are appended line by line and drawn near the
            // end.
            IConsole.DisplayText = "";
            // Indexed by position, with Count read on every pass. The null check matters within
            // this loop too: when the elevator platform finishes, Master_Elevator clears the
            // controller's PU as well, possibly before its turn here.
            for (int i = 0; i < WorldLive.MovingGameObjects.Count; i++)
            {
                if (WorldLive.MovingGameObjects[i].PU != null)
                {
                    // Move only writes PreCalcPosition, as in PU_VectorFly; Position is not
                    // touched here.
                    WorldLive.MovingGameObjects[i].PU.Move();
                }
            }



            // This timing pattern repeats below: the ticks are 100-nanosecond units of the elapsed
            // DateTime.Now difference.
            DateTime s = DateTime.Now;
            WorldLive.CheckInterceptions();
            TimeSpan ts = DateTime.Now - s;
            this.IConsole.DisplayText += "CheckInterceptions " + ts.Ticks.ToString() + "\n";

            WorldLive.TouchMasters();

            IConsole.DebugInfo();

            s = DateTime.Now;
            WorldLive.HandleInterceptions();
            ts = DateTime.Now - s;
            this.IConsole.DisplayText += "HandleInterceptions " + ts.Ticks.ToString() + "\n";

            s = DateTime.Now;
            WorldLive.RealizePreCalcPosition();
            ts = DateTime.Now - s;
            this.IConsole.DisplayText += "RealizePrecalc " + ts.Ticks.ToString() + "\n";

            s = DateTime.Now;
            WorldLive.ClearInterceptions();
            ts = DateTime.Now - s;
            this.IConsole.DisplayText += "ClearInterceptions " + ts.Ticks.ToString() + "\n";

            // Clears color to dark gray and depth to 1.0, the far value, before the scene.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer,
            System.Drawing.Color.DarkGray, 1.0f, 0);
            // This timing covers BeginScene and object drawing, but not the text, EndScene or
            // Present.
            s = DateTime.Now;
            device.BeginScene();
            device.RenderState.Ambient = System.Drawing.Color.DarkSlateGray;

            WorldLive.DrawGameObjects();
            ts = DateTime.Now - s;
            this.IConsole.DisplayText += "Scene " + ts.Ticks.ToString() + "\n";


            // Drawn inside the scene, before EndScene; the text includes this frame's timings up
            // to the Scene line.
            text.DrawText(null, IConsole.DisplayText, new Point(10, 20), Color.White);

            device.EndScene();

            device.Present();

            displayText = "";

            // Requests another paint right away, which makes OnPaint a continuous loop instead of
            // waiting for window events.
            this.Invalidate();
        }
        /// <summary>
        /// Builds the console and every object type first, then the objects; objects made with the
        /// ViewPoint argument draw relative to the player. ElevatorPanel and Shot are never
        /// assigned here and stay null.
        /// </summary>
        private void LoadMeshes()
        {
            IConsole = new IConsole(WorldLive);
            Floor = LoadingStage.CreateGameObjectType(ref device, "floor_asphalt", scaling);
            Cube = LoadingStage.CreateGameObjectType(ref device, "building_detailed1", scaling);
            Cube2 = LoadingStage.CreateGameObjectType(ref device, "building_high1", scaling);
            Strasse = LoadingStage.CreateGameObjectType(ref device, "path_strasse", scaling);
            Strasse_Kreuzung = LoadingStage.CreateGameObjectType(ref device, "path_strasse_kreuzung", scaling);
            Player = LoadingStage.CreateGameObjectType(ref device, "ViewPoint", scaling);
            DoorHightech = LoadingStage.CreateGameObjectType(ref device, "door_hightech1", scaling);
            WindowWide = LoadingStage.CreateGameObjectType(ref device, "window_224_64", scaling);
            ElevatorPlattform = LoadingStage.CreateGameObjectType(ref device, "aufzug", scaling);
            ElevatorCave = LoadingStage.CreateGameObjectType(ref device, "Elevator_Cave", scaling);
            ElevatorController = LoadingStage.CreateGameObjectType(ref device, "Elevator_Controller", scaling);
            

            // The player uses the constructor without a viewer, so VP stays null, and Visible
            // false keeps Render from reading it. Its PU_UserInput gets the form.
            ViewPoint = new GameObject(Player, "Player", new Vector3(0, 50, 50), (float)Math.PI / 2, 0, false);
            ViewPoint.PU = new PU_UserInput(ViewPoint, this);
            WorldLive.AddGameObject(ViewPoint);

            // A level height of 6*16 = 96 and 5 levels give platform stops at y 0, 96, 192, 288
            // and 384. Each trip ends once the steps of its speed pass 96.
            E_Plattf = new GameObject(ElevatorPlattform, "elevplattf",ViewPoint, new Vector3(-476, 0, 8), 0,0,true);
            E_Contr = new GameObject(ElevatorController, "elevpcontr",ViewPoint, new Vector3(-430, 8, 8), 0, 0, true);
            // The constructor sets itself as Master on both objects.
            ME = new Master_Elevator(E_Plattf, E_Contr,6*16,5);
            WorldLive.Masters.Add(ME);
            WorldLive.AddGameObject(E_Plattf);
            // Ten shaft pieces are stacked every 96 units from y 0 to 864, matching the level
            // height.
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480 , 0, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 96, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 192, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 288, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 384, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 480, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 576, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 672, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 768, 4), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(ElevatorCave, "elevcav", ViewPoint, new Vector3(-480, 864, 4), 0, 0, true));
            WorldLive.AddGameObject(E_Contr);
            
            // Scraper is kept in a field; the second building at x -2600 is held only in
            // WorldLive.
            Scraper = new GameObject(Cube2, "Hochhaus",ViewPoint, new Vector3(-600, 0, 0), 0, 0, true);
            WorldLive.AddGameObject(Scraper);
            WorldLive.AddGameObject(new GameObject(Cube2, "Hochhaus", ViewPoint, new Vector3(-2600, 0, 0), 0, 0, true));

            
            

            Door = new GameObject(DoorHightech, "Door", ViewPoint, new Vector3(-544, 8, 324), 0, 0, true);
            MD = new Master_Door(Door, 4 * 16, new Vector3(1, 0, 0));
            WorldLive.Masters.Add(MD);
            WorldLive.AddGameObject(Door);
            WorldLive.AddGameObject(new GameObject(WindowWide, "Fenster", ViewPoint, new Vector3(-904, 16, -238), 0, 0, true));
            
            
            
            
            // Four floor tiles sit at 2000-unit spacing. The roads sit at y 1, above the floor at
            // y 0.
            WorldLive.AddGameObject(new GameObject(Floor, "Floor", ViewPoint, new Vector3(0, 0 , 0), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Floor, "Floor", ViewPoint, new Vector3(0, 0, 2000), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Floor, "Floor", ViewPoint, new Vector3(-2000, 0, 0), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Floor, "Floor", ViewPoint, new Vector3(-2000, 0, 2000), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, 0), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, -200), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, -600), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, -800), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, -1000), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, 200), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, 400), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(80, 1f, 600), 0, 0, true));
            // The crossing sits at (80, -400). The road pieces after it pass π/2 as the sixth
            // argument, AngleY, so they are turned 90 degrees and placed every 200 units along z =
            // -400.
            WorldLive.AddGameObject(new GameObject(Strasse_Kreuzung, "Strasse", ViewPoint, new Vector3(80, 1f, -400), 0, 0, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(-120, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(-320, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(-520, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(-720, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(-920, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(280, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(480, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(680, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(880, 1f, -400), 0, (float)Math.PI / 2, true));
            WorldLive.AddGameObject(new GameObject(Strasse, "Strasse", ViewPoint, new Vector3(1080, 1f, -400), 0, (float)Math.PI / 2, true));
        }

        /// <summary>
        /// Order matters: the device must exist before the camera, meshes and font use it, and all
        /// of them must be ready before Application.Run shows the form and starts painting.
        /// </summary>
        static void Main()
        {
            using (DisplayForm frm = new DisplayForm())
            {
                // Passed by ref so that LoadingStage can assign the device field.
                LoadingStage.InitializeDevice(ref frm.device, frm);
                frm.SetUpCamera();
                frm.LoadMeshes();

                frm.InitializeFont();


                Application.Run(frm);

            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DisplayForm
            // 
            this.ClientSize = new System.Drawing.Size(1016, 704);
            this.Name = "DisplayForm";
            this.Text = "Illusions 0.15";
            this.Load += new System.EventHandler(this.DisplayForm_Load);
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Wired in InitializeComponent but empty; all setup happens in Main before
        /// Application.Run.
        /// </summary>
        private void DisplayForm_Load(object sender, System.EventArgs e)
        {

        }


    }
}
