/*
 * Creates the Direct3D device with fixed render, fog, light and sampler states, and builds render
 * data for objects stored under Objects\<name>\ relative to the working directory.
 * CreateGameObjectType reads <name>.dsc through DefinitionFile.Load into the type's flags and ray
 * lengths. Both it and CreateSkyBox call CreateVisibleObject for <name>.x only when that file
 * exists, and otherwise keep an empty VisibleObject. CreateVisibleObject fills parallel Materials
 * and Textures arrays from the mesh and derives a scaled bounding-sphere radius.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace Illusions
{
    static class LoadingStage
    {

        public static void InitializeDevice(ref Device device, WindowsApplication1.DisplayForm Form)
        {
            PresentParameters Parameters = new PresentParameters();
            Parameters.Windowed = true;
            Parameters.BackBufferWidth = 1280;
            Parameters.BackBufferHeight = 1024;
            Parameters.BackBufferFormat = Format.X8R8G8B8;

            // This later assignment is the one the device sees, so the device is created
            // full-screen at the 1280x1024 X8R8G8B8 size set above.
            Parameters.Windowed = false;
            Parameters.SwapEffect = SwapEffect.Discard;
            Parameters.AutoDepthStencilFormat = DepthFormat.D16;
            Parameters.EnableAutoDepthStencil = true;


            device = new Device(0, DeviceType.Hardware, Form, CreateFlags.HardwareVertexProcessing, Parameters);
            
            device.RenderState.Lighting = true;

            // Linear vertex fog: vertices nearer than 900 units get no fog, those past 2500 are
            // fully white, and at 1700 the blend is halfway; FogDensity only affects the
            // exponential fog modes.
            device.RenderState.FogColor = System.Drawing.Color.White;
            device.RenderState.FogStart = 900f;
            device.RenderState.FogEnd = 2500f;
            device.RenderState.FogDensity = 1f;
            device.RenderState.FogEnable = true;
            device.RenderState.FogVertexMode = FogMode.Linear;

            // Two white directional lights point along opposite X and Y directions, both toward
            // -Z, so faces turned from one light still get the other; Update() pushes each light's
            // settings before it is enabled.
            device.Lights[0].Type = LightType.Directional;
            device.Lights[0].Diffuse = System.Drawing.Color.White;
            device.Lights[0].Direction = new Vector3(1, 1, -1);
            device.Lights[0].Update();
            device.Lights[0].Enabled = true;

            device.Lights[1].Type = LightType.Directional;
            device.Lights[1].Diffuse = System.Drawing.Color.White;
            device.Lights[1].Direction = new Vector3(-1, -1, -1);
            device.Lights[1].Update();
            device.Lights[1].Enabled = true;

            device.SamplerState[0].MinFilter = TextureFilter.Anisotropic;
            device.SamplerState[0].MagFilter = TextureFilter.Anisotropic;
            device.SamplerState[0].AddressU = TextureAddress.Wrap;
            device.SamplerState[0].AddressV = TextureAddress.Wrap;
            
            // Blend factors used whenever alpha blending is switched on: result = source * alpha +
            // destination * (1 - alpha).
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
        }

        // liefert die passenden Himmelsdaten
        public static WorldSkyBox CreateSkyBox(ref Device device, GameObject tmpVP, String ObjectName, float scaling)
        {
            WorldSkyBox tmpSkyBox = new WorldSkyBox();

            tmpSkyBox.VP = tmpVP;
            tmpSkyBox.MyDevice = device;

            // An empty VisibleObject is the fallback, so a missing .x file gives a skybox without
            // a mesh instead of an error.
            tmpSkyBox.VO = new VisibleObject(device);
            // Überprüfen, ob der SkyBox als X-Datei vorliegt
            FileInfo F = new FileInfo("Objects\\" + ObjectName + "\\" + ObjectName + ".x");
            if (F.Exists)
            {
                tmpSkyBox.VO = CreateVisibleObject(ref device, @"Objects\" + ObjectName, ObjectName + ".x", scaling);
            }
            return tmpSkyBox;
        }

        // liefert die passenden Beschreibungsdaten
        public static GameObjectType CreateGameObjectType(ref Device device, String ObjectName, float scaling)
        {
            GameObjectType GOT = new GameObjectType();

            // The .dsc file must exist, because the FileStream inside Load throws otherwise.
            Hashtable Values = DefinitionFile.Load(@"Objects\" + ObjectName + "\\" + ObjectName + ".dsc");

            GOT.VO = new VisibleObject(device);
            // Überprüfen, ob es x-Datei in diesem Ordner gibt
            FileInfo F = new FileInfo(Path.Combine("Objects", ObjectName, ObjectName + ".x"));
            if (F.Exists)
            {
                GOT.VO = CreateVisibleObject(ref device, @"Objects\" + ObjectName, ObjectName + ".x", scaling);
            }
            else
            { // sonst Dummy einsetzen
                // Without a .x file the type has no Mesh, only a center 25 units above its origin,
                // which RayIntercepted uses as the ray origin offset.
                GOT.VO.Center = new Vector3(0, 25, 0); // Ungefaehre Körpermitte
            }

            // Keys read outside a try are required: a missing key makes Values[...] null and
            // ToString throws; float.Parse follows the current culture's decimal separator.
            GOT.EyesHeight = float.Parse(Values["EyesHeight"].ToString());
            GOT.xLen = float.Parse(Values["Rays.xLen"].ToString());
            GOT.yLen = float.Parse(Values["Rays.yLen"].ToString());
            GOT.zLen = float.Parse(Values["Rays.zLen"].ToString());

            GOT.Moving = bool.Parse(Values["Moving"].ToString());
            try
            {
                // Optional key: a missing or unparsable value is swallowed, and the field keeps
                // whatever GameObjectType gives it by default.
                GOT.Speed = float.Parse(Values["Speed"].ToString());
            }
            catch
            {
            }

            GOT.AlphaBlend = bool.Parse(Values["AlphaBlend"].ToString());

            GOT.Usable = bool.Parse(Values["Usable"].ToString());
            try
            {
                GOT.UsageDistance = float.Parse(Values["UsageDistance"].ToString());
            }
            catch
            {
            }

            GOT.Collideable = bool.Parse(Values["Collideable"].ToString());
            try
            {
                GOT.CollideableToStatic = bool.Parse(Values["CollideableToStatic"].ToString());
            }
            catch
            {
            }

            try
            {
                GOT.GForce = bool.Parse(Values["GForce"].ToString());
            }
            catch
            {
            }

            try
            {
                GOT.MassFactor = int.Parse(Values["MassFactor"].ToString());
            }
            catch
            {
            }

            GOT.MyDevice = device;

            return GOT;

        }

        //Laedt VisibleObject
        public static VisibleObject CreateVisibleObject(ref Device device, string path, string filename, float scaling)
        {
            VisibleObject vo = new VisibleObject(device);
            ExtendedMaterial[] mtrl;
            // MeshFlags.Managed puts the buffers in the managed pool, which Direct3D restores
            // after a device reset; path is joined with a backslash, so it must not end with one.
            vo.Mesh = Mesh.FromFile(path + "\\" + filename, MeshFlags.Managed, device, out mtrl);

            // Texture and Materials
            if ((mtrl != null) && (mtrl.Length > 0))
            {
                vo.Materials = new Material[mtrl.Length];
                vo.Textures = new Texture[mtrl.Length];

                for (int i = 0; i < mtrl.Length; i++)
                {
                    vo.Materials[i] = mtrl[i].Material3D;
                    // Copying Diffuse into Ambient makes ambient light show up in each subset's
                    // own diffuse colour.
                    vo.Materials[i].Ambient = vo.Materials[i].Diffuse;

                    if ((mtrl[i].TextureFilename != null) && (mtrl[i].TextureFilename != string.Empty))
                    {
                        // Texture names are resolved inside the object's folder; a failed load is
                        // ignored and leaves that slot null, just like a subset without a texture.
                        try
                            {vo.Textures[i] = TextureLoader.FromFile(device, path + "\\" + mtrl[i].TextureFilename);}
                        catch
                            {}
                    }
                }
            }
            VertexBuffer vb = vo.Mesh.VertexBuffer;
            // Offset 0 and size 0 lock the whole vertex buffer; it is unlocked again below before
            // the mesh is used for drawing.
            GraphicsStream gs = vb.Lock(0, 0, LockFlags.None);

            Vector3 center;
            // Only the radius is scaled: with a mesh radius of 40 and scaling 1.5, Radius is 60
            // while Center stays in unscaled mesh units.
            vo.Radius = Geometry.ComputeBoundingSphere(gs, vo.Mesh.NumberVertices, vo.Mesh.VertexFormat, out center) * scaling;
            vo.Center = center;
            vb.Unlock();

            return vo;

        }
    }
}
