/*
 * Moves an object in a straight line, one speed-sized step per Move call, for HowFar units;
 * Destination only fixes the direction. When the distance is exceeded, it notifies its Master or
 * clears the object's PU.
 */
using System;
using Microsoft.DirectX;

namespace Illusions
{
    class PU_VectorFly : PositionUpdater
    {
        public Vector3 Destination;
        public Vector3 Source;
        public Vector3 Direction;
        public float HowFar;
        public Master Master;

        public PU_VectorFly(Vector3 Dest, GameObject tmpG, float tmpHowFar, Master M)// create the vector to fly along
        {
            Master = M;
            HowFar = tmpHowFar;
            this.G = tmpG;
            this.Destination = Dest;
            this.Source = G.Position;

            this.Direction = this.Destination - this.Source;
            Direction.Normalize();
            WorldMath.GameObject_DeriveRays(G);
        }
        public override void Move()
        {
            this.Step++;
            // With HowFar 96 and Speed 4, call 25 gives 100 > 96. A HowFar of 0 or less never
            // ends.
            if (this.Step * G.GType.Speed > HowFar && HowFar > 0)
            {
                if (Master != null)
                {
                    Master.HandlePU_Event(this, PU_EventTypes.ReachedPosition);
                }
                else
                {
                    G.PU = null;
                }

            }
            G.PreCalcPosition = G.Position + Direction * G.GType.Speed;
        }
    }
}
