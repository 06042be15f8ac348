/*
 * xUnit tests that each start a fresh Game and feed it keys, mouse positions or a focus loss. They
 * call the player's PU.Move and check heading, PreCalcPosition and the Using and Exit flags to
 * four decimal places.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Illusions.Tests
{
    public class InputTests
    {
        /// <summary>
        /// From (10, 0, 20) facing angle 0, one Move goes 4 along the heading, so Up gives Z 24 and
        /// Left gives X 6. After the key is released, a second Move leaves X where it was.
        /// </summary>
        [Theory]
        [InlineData(Keys.Up, 0, 4)]
        [InlineData(Keys.Down, 0, -4)]
        [InlineData(Keys.Left, -4, 0)]
        [InlineData(Keys.Right, 4, 0)]
        public void ArrowKeyMovesThePlayerBySpeedAlongItsHeading(Keys key, float dx, float dz)
        {
            Game game = new Game();
            game.Place(10, 0, 20, 0);

            game.Key(key, true);
            game.Player.PU.Move();

            Assert.Equal(10 + dx, game.Player.PreCalcPosition.X, 4);
            Assert.Equal(20 + dz, game.Player.PreCalcPosition.Z, 4);
            game.Key(key, false);
            game.Player.PU.Move();
            Assert.Equal(10 + dx, game.Player.PreCalcPosition.X, 4);
        }

        [Fact]
        public void MouseMovementTurnsThePlayerAndUpWalksTheNewHeading()
        {
            Game game = new Game();
            game.Place(0, 0, 0, 0);
            game.MouseTo(100, 100);
            // The first position only sets the start, and the second moves (+40, −10). The
            // expected values are AngleY 0.2 and AngleX up by 0.05, which is 0.005 radians a pixel
            // with Y reversed.
            game.MouseTo(140, 90);
            game.Player.PU.Move();

            Assert.Equal(0.2f, game.Player.AngleY, 4);
            Assert.Equal((float)Math.PI / 2 + 0.05f, game.Player.AngleX, 4);
            // the movement is read once, then Up walks the new heading
            game.Key(Keys.Up, true);
            game.Player.PU.Move();
            Assert.Equal(0.2f, game.Player.AngleY, 4);
            // 4·sin 0.2 ≈ 0.795 and 4·cos 0.2 ≈ 3.920. The turn is not applied twice because the
            // input stub zeroes the movement once it is read.
            Assert.Equal(4 * Math.Sin(0.2), game.Player.PreCalcPosition.X, 4);
            Assert.Equal(4 * Math.Cos(0.2), game.Player.PreCalcPosition.Z, 4);
        }

        [Fact]
        public void SpaceSetsUsingWhileHeld()
        {
            Game game = new Game();

            game.Key(Keys.Space, true);
            game.Player.PU.Move();
            Assert.True(game.Player.ActionState.Using);

            game.Key(Keys.Space, false);
            game.Player.PU.Move();
            Assert.False(game.Player.ActionState.Using);
        }

        [Fact]
        public void LosingTheFocusDropsHeldKeysAndPlayGoesOn()
        {
            Game game = new Game();
            game.Place(10, 0, 20, 0);
            game.Key(Keys.Up, true);

            // The focus loss empties the input stub's held keys, so both Moves leave Z at 20 and
            // Up must be pressed again to reach 24.
            game.Call("OnLostFocus", EventArgs.Empty);
            game.Player.PU.Move();
            game.Player.PU.Move();

            Assert.Equal(20, game.Player.PreCalcPosition.Z, 4);
            game.Key(Keys.Up, true);
            game.Player.PU.Move();
            Assert.Equal(24, game.Player.PreCalcPosition.Z, 4);
        }

        [Fact]
        public void EscapeSetsExitAndTheNextFrameEndsWithoutError()
        {
            Game game = new Game();

            game.Key(Keys.Escape, true);
            game.Player.PU.Move();
            Assert.True(WorldLive.Exit);
            // The test passes if painting a frame after Exit is set throws nothing.
            game.Frames(1);
            WorldLive.Exit = false;
        }
    }
}
