/*
 * Tests on a freshly started Game: how many objects the world holds and which of them move, how
 * the player falls onto the floor over the first frames, and what the overlay text reports after
 * one frame.
 */
using Xunit;

namespace Illusions.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPlacesFortyObjectsOfWhichFourMove()
        {
            Game game = new Game();

            // The 40 objects split into 36 static and 4 moving, and the moving list keeps this
            // order with the player first.
            Assert.Equal(40, game.World.GameObjects.Count);
            Assert.Equal(36, game.World.StaticGameObjects.Count);
            Assert.Equal(new[] { "Player", "elevplattf", "elevpcontr", "Door" },
                game.World.MovingGameObjects.ConvertAll(g => g.Name).ToArray());
        }

        [Fact]
        public void PlayerFallsAtMostFallingHeightAFrameAndStandsOnTheFloor()
        {
            Game game = new Game();
            float lastY = game.Player.Position.Y;

            for (int i = 0; i < 20; i++)
            {
                game.Frames(1);
                float fallen = lastY - game.Player.Position.Y;
                // In each frame the player may drop by anything from 0 up to FallingHeight, but
                // never rises.
                Assert.InRange(fallen, 0, game.World.PhysicalConst.FallingHeight);
                lastY = game.Player.Position.Y;
            }
            // the down ray from the centre (25 up) is yLen long
            Assert.Equal(0, game.Player.Position.Y);
            // Although the player now rests on the floor, no connectors remain after a frame.
            Assert.Empty(game.World.ICConnectors);
        }

        [Fact]
        public void OverlayShowsViewPointCountsContactsAndTimings()
        {
            Game game = new Game();
            game.Frames(1);

            string text = game.Overlay;
            Assert.Contains("VP: 0 50 50\nStatic: 36\nMoving: 4\nAll: 40\n[Intercept] Floor \n", text);
            Assert.Contains("InAir:75\n", text);
            foreach (string timing in new[] { "CheckInterceptions ", "HandleInterceptions ", "RealizePrecalc ", "ClearInterceptions " })
            {
                // (?m) anchors each timing name at the start of its own line, followed by one
                // space and only digits.
                Assert.Matches("(?m)^" + timing + "[0-9]+$", text);
            }
        }
    }
}
