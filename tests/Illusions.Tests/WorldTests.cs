/*
 * Scenarios run on a whole Game: the player is placed with a heading, Up is held and frames are
 * stepped. Afterwards the tests check positions, the PositionUpdater in an object's PU and the
 * overlay text. Objects and their masters come from Game.Get by name. A master is also sent a Used
 * event directly, to show that it does not restart a movement that is already running.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Illusions.Tests
{
    public class WorldTests
    {
        [Fact]
        public void WalkingIntoTheSkyscraperIsStopped()
        {
            Game game = new Game();
            // east of the skyscraper (its face at x -510), heading -X
            game.Place(-440, 0, 100, -(float)Math.PI / 2);
            game.Key(Keys.Up, true);

            // The X reached after 20 frames must lie near the face and must not change over five
            // more frames of walking.
            game.Frames(20);
            float stoppedX = game.Player.Position.X;
            game.Frames(5);

            Assert.InRange(stoppedX, -510, -490);
            Assert.Equal(stoppedX, game.Player.Position.X);
            Assert.Contains("[Intercept] Hochhaus \nFront:14\n", game.Overlay);
        }

        [Fact]
        public void WalkingIntoTheDoorOpensItForThreeSecondsAndUseWhileMovingStartsNothing()
        {
            Game game = new Game();
            GameObject door = (GameObject)game.Get("Door");
            Master_Door master = (Master_Door)game.Get("MD");
            // north of the door at z 324, heading -Z
            game.Place(-530, 0, 380, (float)Math.PI);
            game.Key(Keys.Up, true);

            // Waits at most 30 frames for contact to give the door a PositionUpdater; the player
            // must then stand 2 to 22 north of the door.
            for (int i = 0; i < 30 && door.PU == null; i++)
            {
                game.Frames(1);
            }
            PositionUpdater opening = door.PU;
            Assert.NotNull(opening);
            Assert.InRange(game.Player.Position.Z, 326, 346);
            // A Used event while the door moves must leave the same updater in place.
            master.HandleGO_Event(door, GO_EventTypes.Used);
            Assert.Same(opening, door.PU);

            game.Frames(60);
            Assert.Null(door.PU);
            // Open, the door stands 66 further along X than its closed -544.
            Assert.Equal(-544 + 66, door.Position.X);
            // the player has passed where the door stood
            Assert.True(game.Player.Position.Z < 320);
            game.Key(Keys.Up, false);

            // The wait is 3.1 s of real time, not frames, before 40 more frames must bring the
            // door back to -544.
            Thread.Sleep(3100);
            game.Frames(40);
            Assert.Null(door.PU);
            Assert.Equal(-544, door.Position.X);
        }

        [Fact]
        public void WalkingIntoTheControllerLiftsPlatformControllerAndPlayerOneLevel()
        {
            Game game = new Game();
            GameObject platform = (GameObject)game.Get("E_Plattf");
            GameObject controller = (GameObject)game.Get("E_Contr");
            Master_Elevator master = (Master_Elevator)game.Get("ME");
            // on the platform, heading +X to the controller
            game.Place(-476, 20, 8, (float)Math.PI / 2);
            game.Frames(10);
            float standingY = game.Player.Position.Y;
            game.Key(Keys.Up, true);

            // Waits at most 20 frames for the controller to start moving, after which the platform
            // must be moving too.
            for (int i = 0; i < 20 && controller.PU == null; i++)
            {
                game.Frames(1);
            }
            game.Key(Keys.Up, false);
            PositionUpdater riding = platform.PU;
            Assert.NotNull(riding);
            master.HandleGO_Event(controller, GO_EventTypes.Used);
            Assert.Same(riding, platform.PU);

            game.Frames(70);
            Assert.Null(platform.PU);
            // One level is 98 for the platform and for the player on it, while the controller ends
            // between 98 and 104.
            Assert.Equal(98, platform.Position.Y);
            Assert.InRange(controller.Position.Y, 8 + 90, 8 + 96);
            Assert.Equal(standingY + 98, game.Player.Position.Y);
        }

        [Fact]
        public void EachUseRidesTheElevatorOneLevelUpToTheTopThenDown()
        {
            Game game = new Game();
            GameObject platform = (GameObject)game.Get("E_Plattf");
            GameObject controller = (GameObject)game.Get("E_Contr");
            Master_Elevator master = (Master_Elevator)game.Get("ME");

            // five levels: 0 to 4, then back down
            foreach (int level in new[] { 1, 2, 3, 4, 3, 2, 1, 0 })
            {
                // Each Used moves one level: after level 2 the platform stands at 196 and the
                // controller at 200; after the last step, level 0, they are at 0 and 8.
                master.HandleGO_Event(controller, GO_EventTypes.Used);
                game.Frames(50);
                Assert.Null(platform.PU);
                Assert.Equal(98 * level, platform.Position.Y);
                // the controller stops with the platform, a step short of it
                Assert.Equal(8 + 96 * level, controller.Position.Y);
            }
        }
    }
}
