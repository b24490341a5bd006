/*
 * Checks the screens outside play and the keys that switch between them, each test on a fresh Play
 * that starts at the title with music playing. Screens are told apart by the colour filling the
 * top 20-pixel strip: black for the title, white for high scores and credits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace FlyByShooting.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void MPausesAndResumesTheMusic()
        {
            using (Play play = new Play())
            {
                // Each press is a key-down frame then a key-up frame, so one M toggles exactly
                // once, Playing to Paused and back.
                play.Press(Keys.M);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                play.Press(Keys.M);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void HShowsTheTenDefaultHighScoresWithNoRowRed()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.H);
                Assert.Equal("HIGHSCORES", play.State);
                Assert.Equal(800 * 20, play.Count(Color.White, new Rectangle(0, 0, 800, 20)));
                object[] rows = (object[])play["HighScores"];
                // The default table holds ten rows named Nobody, scoring 100 for row 0 down to 10
                // for row 9.
                for (int i = 0; i < 10; i++)
                {
                    Assert.Equal("Nobody", Play.Get(rows[i], "name"));
                    Assert.Equal(100 - i * 10, Play.Get(rows[i], "score"));
                }
                // Text draws black inside the table area, and no row is red because no score is
                // being entered.
                Rectangle table = new Rectangle(300, 260, 300, 200);
                Assert.NotEqual(0, play.Count(Color.Black, table));
                Assert.Equal(0, play.Count(Color.Red, table));
            }
        }

        [Fact]
        public void CShowsTheCredits()
        {
            using (Play play = new Play())
            {
                play.Press(Keys.C);
                Assert.Equal("CREDITS", play.State);
                Assert.Equal(800 * 20, play.Count(Color.White, new Rectangle(0, 0, 800, 20)));
            }
        }

        [Fact]
        public void QReturnsToTheTitleFromHighScoresCreditsAndAGame()
        {
            using (Play play = new Play())
            {
                // Each of H, C and S must leave the title, and Q must bring it back with the black
                // top strip redrawn.
                foreach (Keys key in new[] { Keys.H, Keys.C, Keys.S })
                {
                    play.Press(key);
                    Assert.NotEqual("TITLESCREEN", play.State);
                    play.Press(Keys.Q);
                    Assert.Equal("TITLESCREEN", play.State);
                    Assert.Equal(800 * 20, play.Count(Color.Black, new Rectangle(0, 0, 800, 20)));
                }
            }
        }

        [Fact]
        public void EscEndsTheGame()
        {
            using (Play play = new Play())
            {
                bool exiting = false;
                // Escape is held for a single frame, and the test checks only that the game raises
                // Exiting.
                play.Game.Exiting += (sender, args) => exiting = true;
                play.Frame(Keys.Escape);
                Assert.True(exiting);
            }
        }
    }
}
