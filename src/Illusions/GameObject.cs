/*
 * Holds one placed scene object and draws it relative to a viewer object. The shared
 * GameObjectType supplies the mesh, device, extents and blending, and the object adds its own
 * position, angles and visibility. A PositionUpdater in PU writes PreCalcPosition, while Render
 * draws at Position.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Illusions
{
    class ActionState
    {
        public bool Using = false;
    }

    class RayDim
    {
        public float xLen = 0;
        public float yLen = 0;
        public float ZLen = 0;
        public Vector3 Front = new Vector3();
        public Vector3 Rear = new Vector3();
        public Vector3 Left = new Vector3();
        public Vector3 Right = new Vector3();
        public Vector3 Up = new Vector3();
        public Vector3 Down = new Vector3();
    }
    class GameObject
    {
        public Vector3 PreCalcPosition = new Vector3(); //Vector um den dieses Objekt gleich gestellt werden soll.
        public Vector3 Position = new Vector3();
        public GameObject VP; //Viewpont - so der Gamer DAS Object macht stellt sich die Welt um dieses herum und es stellt alle anderen Gegenstaende relativ zu sich da
        public float AngleX;
        public float AngleY;
        public bool Visible;
        public RayDim Rays = new RayDim();
        public GameObjectType GType;
        public string Name = "";
        public PositionUpdater PU;
        public ActionState ActionState = new ActionState();
        public Master Master;

        /// <summary>
        /// Leaves VP null. Render reads VP, so an object made this way must stay invisible unless
        /// VP is set.
        /// </summary>
        public GameObject(GameObjectType GT, string tmpName, Vector3 tmpPos, float tmpAX, float tmpAY, bool tmpVisible)
        {
            Name = tmpName;
            Position = tmpPos;
            // Vector3 is a struct, so both fields start equal but change independently.
            PreCalcPosition = tmpPos;
            AngleX = tmpAX;
            AngleY = tmpAY;
            Visible = tmpVisible;
            GType = GT;
            Rays.xLen = GT.xLen;
            Rays.yLen = GT.yLen;
            Rays.ZLen = GT.zLen;
        }

        public GameObject(GameObjectType GT, string tmpName, GameObject tmpVP, Vector3 tmpPos, float tmpAX, float tmpAY, bool tmpVisible)
        {
            Name = tmpName;
            Position = tmpPos;
            PreCalcPosition = tmpPos;
            AngleX = tmpAX;
            AngleY = tmpAY;
            Visible = tmpVisible;
            GType = GT;
            Rays.xLen = GT.xLen;
            Rays.yLen = GT.yLen;
            Rays.ZLen = GT.zLen;
            VP = tmpVP;
        }
        public void Render()
        {
            if (Visible == true)
            {
                // Reset first so that the previous object's blending state does not carry over on
                // the device.
                GType.MyDevice.RenderState.AlphaBlendEnable = false;
                if (this.GType.AlphaBlend == true)
                {
                    GType.MyDevice.RenderState.AlphaBlendEnable = true;
                }

                // Applied left to right: the mesh turns by its own AngleY, then moves by its
                // offset from the viewer's eye point, then turns about the viewer by minus the
                // viewer's yaw and by its pitch. This object's AngleX is not used.
                GType.MyDevice.Transform.World = Matrix.Scaling(1, 1, 1) *
                            Matrix.RotationY(this.AngleY) * Matrix.Translation((0 - VP.Position.X), 0 - (VP.Position.Y + VP.GType.EyesHeight), (0 - VP.Position.Z)) *
                                    Matrix.Translation(Position.X, Position.Y, Position.Z) *
                                Matrix.RotationY(0 - VP.AngleY) * Matrix.RotationX(VP.AngleX);
                GType.VO.Draw();
            }

        }
    }
}
