/*
 * Holds settings shared by game objects of one kind: the visible mesh, size on each axis, movement
 * and gravity flags, collision and usage options, and a mass factor. All fields are public and set
 * by callers.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Illusions
{
    class GameObjectType
    {
        public VisibleObject VO;
        public string VOName = "";

        public bool isSkyBox = false;
        public bool AlphaBlend = false;
        public float EyesHeight;
        public bool Moving;
        public Device MyDevice;
        public float xLen;
        public float yLen;
        public float zLen;
        public bool GForce = false;
        public float Speed;
        public bool Collideable = false;
        public bool CollideableToStatic = false;
        public bool Usable = false;
        public float UsageDistance = 0;
        public int MassFactor = 100;
    }
}
