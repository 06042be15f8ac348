/*
 * Wraps a loaded mesh with its per-subset materials and textures, and draws it on the stored
 * Direct3D device.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Illusions
{
    class VisibleObject
    {
        public Mesh Mesh = null;
        public Material[] Materials = null;
        public Texture[] Textures = null;
        public float Radius;
        public Vector3 Center;
        public Device MyDevice;

        public VisibleObject(Device device)
        {
            MyDevice = device;
        }

        public void Draw()
        {
            // The loop bound comes from Materials, so Textures needs at least as many entries and
            // the mesh needs a subset for each index.
            for (int i = 0; i < Materials.Length; i++)
            {
                MyDevice.Material = Materials[i];
                MyDevice.SetTexture(0, Textures[i]);
                Mesh.DrawSubset(i);
            }
        }
    }
}
