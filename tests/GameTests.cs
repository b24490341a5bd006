/*
 * Drives the real game through the Play harness one frame at a time, and checks gameplay by
 * reading and writing Game1's private fields by name. Play.Press holds a key for one frame and
 * releases it on the next. Until steps keyless frames up to a cap, and Spawn forces one bee at a
 * chosen height by rigging the dice, which otherwise roll their minimum so nothing spawns or fires
 * on its own. Each test builds its own Play, so no state carries over, and the Active and Bee
 * helpers filter the game's object pools by their Active and Exploding flags.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FlyByShooting.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Reads one of the game's object pools by field name; the cast throws if that field is not
        /// an object array.
        /// </summary>
        static object[] Pool(Play play, string name)
        {
            return (object[])play[name];
        }

        /// <summary>
        /// Keeps only entries whose Active flag is set, since an entry stays in the array after it
        /// is deactivated, as the bullet in the firing test does.
        /// </summary>
        static object[] Active(Play play, string name)
        {
            return Pool(play, name).Where(item => (bool)Play.Get(item, "Active")).ToArray();
        }

        /// <summary>
        /// The one active enemy bee that is not exploding.
        /// </summary>
        static object Bee(Play play)
        {
            // Single throws unless exactly one such bee exists, so a stray extra spawn fails the
            // test here.
            return Active(play, "EnemyBees").Single(bee => !(bool)Play.Get(bee, "Exploding"));
        }

        static int Score(Play play)
        {
            return (int)play["score"];
        }

        [Fact]
        public void SStartsAFreshGameWhoseGrassAndFenceScrollAndWrap()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                object player = play["Player1"];
                // Moves the player to (53, 200), fires, spawns a bee and leaves a score and a
                // dying, exploding player, so the fresh start after Q and S has something to undo.
                play.Frame(Keys.Right);
                play.Press(Keys.F);
                play.Spawn(300);
                play["score"] = 7;
                Play.Set(player, "Strength", 1);
                Play.Set(player, "Exploding", true);
                play.Press(Keys.Q);

                play.Press(Keys.S);
                Assert.Equal("GAME", play.State);
                Assert.Equal(0, Score(play));
                Assert.Equal("PHASE1", play["gamePhase"].ToString());
                Assert.Equal(new Vector2(50, 200), Play.Get(player, "Position"));
                Assert.Equal(3, Play.Get(player, "Strength"));
                Assert.False((bool)Play.Get(player, "Exploding"));
                Assert.Empty(Active(play, "EnemyBees"));
                Assert.Empty(Active(play, "Player1Bullets"));
                Assert.Empty(Active(play, "EnemyBullets"));
                // A running game fills the whole top strip with CornflowerBlue, which sets it
                // apart from the black title and the white menu screens.
                Assert.Equal(800 * 20, play.Count(Color.CornflowerBlue, new Rectangle(0, 0, 800, 20)));

                double fence = (double)play["fencePos"];
                double grass = (double)play["grassPos"];
                play.Frame();
                Assert.True((double)play["fencePos"] > fence);
                Assert.True((double)play["grassPos"] > grass);
                // These values sit just below where one more frame's scroll wraps; the wrap resets
                // each to exactly 0 and keeps no overshoot.
                play["fencePos"] = 336.9;
                play["grassPos"] = 318.9;
                play.Frame();
                Assert.Equal(0.0, play["fencePos"]);
                Assert.Equal(0.0, play["grassPos"]);
            }
        }

        [Fact]
        public void ArrowsMoveThePlayerThreePixelsAFrameWithinTheScreen()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                object player = play["Player1"];
                // From the start at (50, 200), one frame with Right and Down gives (53, 203), a
                // 3-pixel step on each axis, and the opposite pair undoes it.
                play.Frame(Keys.Right, Keys.Down);
                Assert.Equal(new Vector2(53, 203), Play.Get(player, "Position"));
                play.Frame(Keys.Left, Keys.Up);
                Assert.Equal(new Vector2(50, 200), Play.Get(player, "Position"));

                // One pixel from an edge, a 3-pixel step is clamped: x stops at 0 or 800 and y at
                // 600 or 0, so both ends of each range are reachable.
                Play.Set(player, "Position", new Vector2(1, 598));
                play.Frame(Keys.Left, Keys.Down);
                Assert.Equal(new Vector2(0, 600), Play.Get(player, "Position"));
                Play.Set(player, "Position", new Vector2(799, 1));
                play.Frame(Keys.Right, Keys.Up);
                Assert.Equal(new Vector2(800, 0), Play.Get(player, "Position"));
            }
        }

        [Fact]
        public void FFiresOneBulletThatFliesRightUntilPastTheEdge()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                // The bullet appears at the player plus (28, 5) and moves 10 px in the same frame.
                play.Frame(Keys.F);
                object bullet = Active(play, "Player1Bullets").Single();
                Assert.Equal(new Vector2(50 + 28 + 10, 205), Play.Get(bullet, "Position"));
                // Holding F for a second frame moves the same bullet 10 px to 98 and adds none, so
                // held fire does not repeat.
                play.Frame(Keys.F);
                Assert.Same(bullet, Active(play, "Player1Bullets").Single());
                Assert.Equal(new Vector2(98, 205), Play.Get(bullet, "Position"));

                // With 10-px steps from 98, the bullet's last x lands between 811 and 820, just
                // past the 800-pixel width.
                Assert.True(play.Until(() => !(bool)Play.Get(bullet, "Active"), 100));
                Assert.InRange(((Vector2)Play.Get(bullet, "Position")).X, 811, 820);
            }
        }

        [Fact]
        public void ABulletKillsARedBeeThatExplodesAndIsGone()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                // A bee at height 200 puts it near the line of the player's bullets, which fly at
                // y 205.
                play.Spawn(200);
                object bee = Bee(play);
                play.Press(Keys.F);
                // A kill adds 1 to the score and removes the bullet, but the bee stays active
                // while it explodes.
                Assert.True(play.Until(() => Score(play) == 1, 100));
                Assert.Empty(Active(play, "Player1Bullets"));
                Assert.True((bool)Play.Get(bee, "Exploding"));

                // Active is cleared only after the explosion has run, leaving ExplodeProgress at
                // 18.
                Assert.True(play.Until(() => !(bool)Play.Get(bee, "Active"), 200));
                Assert.Equal(18, Play.Get(bee, "ExplodeProgress"));
            }
        }

        [Fact]
        public void PhasesGoFromRedToGreenBeesToTheSpiderAndBack()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                // Starting at 9 means one red kill reaches 10, and the frame after that switches
                // the phase.
                play["score"] = 9;
                play.Spawn(200);
                play.Press(Keys.F);
                Assert.True(play.Until(() => Score(play) == 10, 100));
                play.Frame();
                Assert.Equal("PHASE2", play["gamePhase"].ToString());

                // A green bee takes two hits.
                play.Spawn(200);
                object green = Bee(play);
                Assert.False((bool)Play.Get(green, "Spider"));
                play.Press(Keys.F);
                // The first hit uses up the bullet but only weakens the green bee: the score stays
                // 10 and it does not explode.
                Assert.True(play.Until(() => Active(play, "Player1Bullets").Length == 0, 100));
                Assert.False((bool)Play.Get(green, "Exploding"));
                Assert.Equal(10, Score(play));
                play.Press(Keys.F);
                Assert.True(play.Until(() => Score(play) == 11, 100));
                Assert.True((bool)Play.Get(green, "Exploding"));

                // At 20 the spider comes, alone: nothing more spawns until it dies.
                play["score"] = 20;
                play.Frame();
                Assert.Equal("PHASE3", play["gamePhase"].ToString());
                // The spawn that brings the spider moves the phase straight on to END_PHASE, and a
                // further Spawn at 300 adds no bee.
                play.Spawn(200);
                object spider = Bee(play);
                Assert.True((bool)Play.Get(spider, "Spider"));
                Assert.Equal("END_PHASE", play["gamePhase"].ToString());
                play.Spawn(300);
                Assert.Same(spider, Bee(play));

                // Strength 1 lets a single bullet kill the spider; that kill scores 21 and sends
                // the phase back to PHASE1.
                Play.Set(spider, "Strength", 1);
                play.Press(Keys.F);
                Assert.True(play.Until(() => Score(play) == 21, 100));
                Assert.Equal("PHASE1", play["gamePhase"].ToString());
            }
        }

        [Fact]
        public void EnemyFireHitsThePlayerThreeTimesAndTheGameIsOver()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.S);
                object player = play["Player1"];
                Play.Set(player, "Position", new Vector2(500, 350));
                play.Spawn(150);
                object bee = Bee(play);
                // Every bee fires on every frame.
                play.Dice.Answer = (min, max) => max == 101 ? 1 : min;
                // Left of the player, the bee fires to the right, at it.
                Play.Set(bee, "Position", new Vector2(300, 150));
                play.Frame();
                Vector2 shot = (Vector2)Play.Get(Active(play, "EnemyBullets").Single(), "Position");
                Assert.True(shot.X > 297 - 28);
                // With the bee moved to x 847, right of the player at 500, it keeps firing each
                // frame until hits leave the player exploding, at strength 0 from the 3 a new game
                // sets.
                Play.Set(bee, "Position", new Vector2(847, 150));
                Assert.True(play.Until(() => (bool)Play.Get(player, "Exploding"), 300));
                Assert.Equal(0, Play.Get(player, "Strength"));

                // This 200 by 20 strip at y 600 sits at the player's lowest reachable y and stays
                // free of red while the player explodes.
                Rectangle message = new Rectangle(300, 600, 200, 20);
                Assert.Equal(0, play.Count(Color.Red, message));
                Assert.True(play.Until(() => (bool)play["gameOver"], 300));
                Assert.False((bool)Play.Get(player, "Active"));
                // Red appears in the strip only on the frame after gameOver is set and the player
                // is deactivated.
                play.Frame();
                Assert.NotEqual(0, play.Count(Color.Red, message));
            }
        }

        [Fact]
        public void CollisionRules()
        {
            // Two 2x2 sprites, one shifted by (1, 1), overlap in a single pixel: it counts as a
            // hit when both are opaque, not when one side is transparent, and a shift of 5 leaves
            // no overlap at all.
            Color[] opaque = Enumerable.Repeat(Color.White, 4).ToArray();
            Color[] clear = Enumerable.Repeat(Color.Transparent, 4).ToArray();
            Matrix there = Matrix.CreateTranslation(1, 1, 0);
            Assert.True(Game1.IntersectPixels(Matrix.Identity, 2, 2, opaque, there, 2, 2, opaque));
            Assert.False(Game1.IntersectPixels(Matrix.Identity, 2, 2, clear, there, 2, 2, opaque));
            Assert.False(Game1.IntersectPixels(Matrix.Identity, 2, 2, opaque, Matrix.CreateTranslation(5, 0, 0), 2, 2, opaque));

            // A 40x40 square turned 45 degrees spans 40 times the square root of 2, about 56.6
            // pixels, each way; the range allows for rounding to whole pixels.
            Rectangle box = Game1.CalculateBoundingRectangle(new Rectangle(0, 0, 40, 40), Matrix.CreateRotationZ(MathHelper.PiOver4));
            Assert.InRange(box.Width, 55, 57);
            Assert.InRange(box.Height, 55, 57);
        }
    }
}
