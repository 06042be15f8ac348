/*
 * Tests of the collision rules in WorldLive, mostly fed by hand. Thing builds a GameObject from
 * its own new GameObjectType, and a test fills an InterceptionType with ray distances. Handle
 * queues that single connector in a fresh world and runs HandleInterceptions, after which
 * PreCalcPosition shows whether the mover was slid, held back, lifted or dropped. One test instead
 * lets CheckInterceptions find contacts between the player of a new Game and two doors. The last
 * writes a definition file under Objects and reads it back through
 * LoadingStage.CreateGameObjectType.
 */
using System;
using System.IO;
using Microsoft.DirectX;
using Xunit;

namespace Illusions.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Each call makes a new GameObjectType, so a test that changes one object's type settings
        /// leaves the other object alone; gravity is on and yLen is 25 unless the test changes it.
        /// </summary>
        static GameObject Thing(bool moving, int mass, Vector3 position)
        {
            GameObjectType type = new GameObjectType();
            type.Moving = moving;
            type.MassFactor = mass;
            type.GForce = true;
            type.yLen = 25;
            GameObject thing = new GameObject(type, "thing", position, 0, 0, true);
            WorldMath.GameObject_DeriveRays(thing);
            return thing;
        }

        /// <summary>
        /// The world is new and holds only this connector, and the objects are never added to it,
        /// so only the hand-made hit decides the outcome.
        /// </summary>
        static void Handle(GameObject source, GameObject destination, InterceptionType hit)
        {
            WorldLive world = new WorldLive();
            world.ICConnectors.Add(new InterceptionConnector(source, destination, hit));
            world.HandleInterceptions();
        }

        // heading +Z: Right is +X, Left is -X
        [Theory]
        [InlineData(5, 5, 1000, 1000, 12)]    // Front and Left: slide right
        [InlineData(1000, 5, 1000, 1000, 12)] // Left alone: slide right
        [InlineData(5, 1000, 5, 1000, 8)]     // Front and Right: slide left
        [InlineData(1000, 1000, 5, 1000, 8)]  // Right alone: slide left
        [InlineData(1000, 1000, 1000, 5, 10)] // Rear: back to Position
        public void StaticObstacleSlidesOrHoldsTheMover(float front, float left, float right, float rear, float expectedX)
        {
            // The mover stands at X 10, Z 10 and has planned a step to Z 14; a distance of 5 marks
            // a ray as blocked and 1000 as free. In every case Z ends back at 10, so the forward
            // step is dropped, while X shows the slide: blocked front and left gives 12, blocked
            // front and right gives 8, and a blocked rear keeps the stored 10.
            GameObject mover = Thing(true, 100, new Vector3(10, 0, 10));
            mover.PreCalcPosition = new Vector3(10, 0, 14);
            InterceptionType hit = new InterceptionType();
            hit.Front = front;
            hit.Left = left;
            hit.Right = right;
            hit.Rear = rear;

            Handle(mover, Thing(false, 100, new Vector3()), hit);

            Assert.Equal(expectedX, mover.PreCalcPosition.X, 4);
            Assert.Equal(10, mover.PreCalcPosition.Z, 4);
        }

        [Theory]
        [InlineData(100, 1000, true, false)]
        [InlineData(100, 10, false, true)]
        [InlineData(100, 100, true, true)]
        public void AmongMoversTheLighterIsHeldBack(int sourceMass, int destinationMass, bool sourceHeld, bool destinationHeld)
        {
            // Both objects move and have planned steps (Z 0 to 4 and Z 20 to 22). With masses 100
            // against 1000 only the source returns to 0; with 100 against 10 only the destination
            // returns to 20; equal masses hold both.
            GameObject source = Thing(true, sourceMass, new Vector3());
            GameObject destination = Thing(true, destinationMass, new Vector3(0, 0, 20));
            source.PreCalcPosition = new Vector3(0, 0, 4);
            destination.PreCalcPosition = new Vector3(0, 0, 22);
            InterceptionType hit = new InterceptionType();
            hit.Front = 5;

            Handle(source, destination, hit);

            Assert.Equal(sourceHeld ? 0 : 4, source.PreCalcPosition.Z);
            Assert.Equal(destinationHeld ? 20 : 22, destination.PreCalcPosition.Z);
        }

        [Theory]
        [InlineData(1000, 100, true, 46)] // high in the air: falls FallingHeight
        [InlineData(1000, 27, true, 48)]  // falls only down to yLen
        [InlineData(20, 1000, true, 55)]  // sunk in: lifted to yLen
        [InlineData(1000, 100, false, 50)] // no GForce: stays
        public void DownRayLiftsOrDropsTheMoverToYLen(float down, float downInAir, bool gForce, float expectedY)
        {
            // The centre is 50 up with yLen 25. Free ground with 100 of air below gives 46, a fall
            // of 4; 27 of air below allows only 2 before the ray length is reached, giving 48; a
            // down ray of 20 lifts the object by 5 to 55; without GForce it stays at 50.
            GameObject mover = Thing(true, 100, new Vector3(0, 50, 0));
            mover.GType.GForce = gForce;
            InterceptionType hit = new InterceptionType();
            hit.Down = down;
            hit.DownInAir = downInAir;

            Handle(mover, Thing(false, 100, new Vector3()), hit);

            Assert.Equal(expectedY, mover.PreCalcPosition.Y);
        }

        [Fact]
        public void OnlyCollideableMoversAreTestedAgainstEachOther()
        {
            // Game supplies the Direct3D device that loading the door type needs, and Place puts
            // the player at Z 50; the player's rays are derived before CheckInterceptions runs.
            Game game = new Game();
            Microsoft.DirectX.Direct3D.Device device = (Microsoft.DirectX.Direct3D.Device)game.Get("device");
            game.Place(0, 0, 50, 0);
            WorldMath.GameObject_DeriveRays(game.Player);
            WorldLive world = new WorldLive();
            world.AddGameObject(game.Player);
            foreach (bool collideable in new[] { true, false })
            {
                // a door 8 in front of the player
                GameObjectType door = LoadingStage.CreateGameObjectType(ref device, "door_hightech1", 1);
                // A new type is loaded on each turn, so the first door stays collideable while the
                // second is not; both stand at Z 60.
                door.Collideable = collideable;
                world.AddGameObject(new GameObject(door, "door", new Vector3(0, 0, 60), 0, 0, true));
            }

            world.CheckInterceptions();

            // Exactly one connector is expected for the two identical doors, so the door with
            // Collideable false produced none.
            Assert.Single(world.ICConnectors);
            Assert.Equal(8, world.ICConnectors[0].InterceptionType.Front, 4);
        }

        [Fact]
        public void DefinitionFileSkipsLinesKeepsLastValueAndDefaultsOptionalKeys()
        {
            // The loader is given only a type name, so the file goes under Objects/RuleTestType
            // relative to the test binaries' folder, which is made the current directory here.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string folder = Path.Combine("Objects", "RuleTestType");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "RuleTestType.dsc");
            string required = "EyesHeight=1\nRays.xLen=2\nRays.yLen=3\nRays.zLen=4\nAlphaBlend=false\nUsable=false\n";
            try
            {
                // The first file holds a line without '=', which must be skipped, Moving twice,
                // where the later true wins, and a Speed that is not a number, read as 0.
                // MassFactor and GForce are absent and fall back to 100 and false.
                File.WriteAllText(file, required + "a line without value\nMoving=false\nMoving=true\nSpeed=fast\nCollideable=true\n");
                Microsoft.DirectX.Direct3D.Device device = null;
                GameObjectType type = LoadingStage.CreateGameObjectType(ref device, "RuleTestType", 1);

                Assert.True(type.Moving);
                Assert.Equal(3, type.yLen);
                Assert.Equal(0, type.Speed);
                Assert.Equal(100, type.MassFactor);
                Assert.False(type.GForce);
                Assert.Equal(25, type.VO.Center.Y);

                File.WriteAllText(file, required + "Moving=true\n");
                // Without the Speed and Collideable lines the load must throw, so, unlike
                // MassFactor and GForce, at least one of them is required.
                Assert.ThrowsAny<Exception>(() => LoadingStage.CreateGameObjectType(ref device, "RuleTestType", 1));
            }
            finally
            {
                // The folder is removed even when an assertion fails, so the next run writes into
                // an empty folder.
                Directory.Delete(folder, true);
            }
        }
    }
}
