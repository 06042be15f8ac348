/*
 * Draws two background layers around the viewpoint object VP: a skybox turned only by rotations,
 * and fog layers placed ahead at stepped distances. Both change render state on MyDevice before
 * drawing, and VO, MyDevice and VP must be assigned before Draw is called.
 */
using System;

using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Illusions
{
    class WorldSkyBox
    {
        public VisibleObject VO;
        public Device MyDevice;
        public GameObject VP;

        public float AngleX = (float)(Math.PI);
        public float AngleY = 0;

        public void Draw()
        {
            MyDevice.RenderState.Ambient = Color.White;
            MyDevice.RenderState.AlphaBlendEnable = false;

            // No translation is applied: fixed rotations come first, then the inverse of VP's yaw
            // and its pitch.
            MyDevice.Transform.World = Matrix.Scaling(1, 1, 1) *
                                      Matrix.RotationX(AngleX) *
                                      Matrix.RotationY(AngleY) *


                                      Matrix.RotationY(-VP.AngleY) *
                                      Matrix.RotationX(VP.AngleX);


            VO.Draw();
        }

    }

    class WorldFog
    {
        public VisibleObject VO;
        public Device MyDevice;
        public GameObject VP;

        public float AngleX = 0;
        public float AngleY = 0;

        public float MaxDistance = 2500;
        public float Space = 300;
        public int Subdivisions = 4;


        public void Draw()
        {
            MyDevice.RenderState.AlphaBlendEnable = true;
            
            // The loop starts at 1, so the default Subdivisions of 4 draws three layers, with A at
            // 2500, 2200 and 1900.
            for (int i = 1; i < Subdivisions; i++)
            {
                float A = MaxDistance - ((i - 1) * Space);

                // The two translations cancel in X and Z, leaving a net offset of (0, -EyesHeight,
                // A) before the view rotations.
                MyDevice.Transform.World = Matrix.Scaling(1, 1, 1) *

                                         Matrix.RotationY(AngleY) *

                                     Matrix.Translation(-VP.Position.X, -(VP.Position.Y + VP.GType.EyesHeight), -VP.Position.Z) *

                                     Matrix.Translation(VP.Position.X, VP.Position.Y, VP.Position.Z + A) *

                                     Matrix.RotationY(-VP.AngleY) *
                                     Matrix.RotationX(VP.AngleX); 


                VO.Draw();
            }            
        }

    }
}
