/*
 * Static geometry helpers: a bounding-sphere proximity test between two game objects, and the
 * derivation of a game object's six unit direction rays from its yaw.
 */
using System;

namespace Illusions
{
    static class WorldMath
    {
        public static bool ObjectIsNear(GameObject G1, GameObject G2)
        {
            float RadiusSum = (G1.GType.VO.Radius + G2.GType.VO.Radius);

            // Each object's position is its PreCalcPosition plus its mesh centre. Spheres that
            // just touch, with distance equal to the radius sum, count as near.
            float Distance = VectorDistance((G1.PreCalcPosition + G1.GType.VO.Center), (G2.PreCalcPosition + G2.GType.VO.Center));

            float xd = Distance - RadiusSum;

            if (xd > 0) return false;

            return true;
        }

        public static float VectorDistance(Microsoft.DirectX.Vector3 V1, Microsoft.DirectX.Vector3 V2)
        {
            // Plain Euclidean distance; for example, (0,0,0) to (3,0,4) gives 5.
            return (float)(Math.Sqrt(Math.Pow((V1.X - V2.X), 2) + Math.Pow((V1.Z - V2.Z), 2) + Math.Pow((V1.Y - V2.Y), 2)));
        }

        public static void GameObject_DeriveRays(GameObject G)
        {
            // Only AngleY is used, so rays turn about Y. At AngleY 0 this gives Right (1,0,0),
            // Left (-1,0,0), Front (0,0,1) and Rear (0,0,-1).
            G.Rays.Right = new Microsoft.DirectX.Vector3();
            G.Rays.Right.Z += -(float)Math.Sin(G.AngleY);
            G.Rays.Right.X += (float)Math.Cos(G.AngleY);
            
            // left
            G.Rays.Right.Normalize();
            G.Rays.Left = new Microsoft.DirectX.Vector3();
            G.Rays.Left.Z += (float)Math.Sin(G.AngleY);
            G.Rays.Left.X += -(float)Math.Cos(G.AngleY);
           
            G.Rays.Left.Normalize();
            G.Rays.Front = new Microsoft.DirectX.Vector3();
            G.Rays.Front.Z += (float)Math.Cos(G.AngleY);
            G.Rays.Front.X += (float)Math.Sin(G.AngleY);

            G.Rays.Front.Normalize();
            G.Rays.Rear = new Microsoft.DirectX.Vector3();
            G.Rays.Rear.Z += (float)Math.Cos(G.AngleY);
            G.Rays.Rear.X += (float)Math.Sin(G.AngleY);
            
            //rear
            G.Rays.Rear = -G.Rays.Rear;
            //up
            G.Rays.Rear.Normalize();
            // Up and Down ignore the angle and stay fixed along the world Y axis.
            G.Rays.Up = new Microsoft.DirectX.Vector3();
            G.Rays.Up.Y = 1;

            //down
            G.Rays.Down = -G.Rays.Up;
        }
    }
}
