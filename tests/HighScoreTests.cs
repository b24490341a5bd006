using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace FlyByShooting.Tests
{
    public class HighScoreTests
    {
        /// <summary>
        /// Starts a game, ends it with this score and presses Q, which scores the run.
        /// </summary>
        static void Score(Play play, int score)
        {
            play.Press(Keys.S);
            play["gameOver"] = true;
            play["score"] = score;
            play.Press(Keys.Q);
            Assert.Equal("HIGHSCORES", play.State);
        }

        static string[] Names(Play play)
        {
            return ((object[])play["HighScores"]).Select(row => (string)Play.Get(row, "name")).ToArray();
        }

        static int[] Scores(Play play)
        {
            return ((object[])play["HighScores"]).Select(row => (int)Play.Get(row, "score")).ToArray();
        }

        [Fact]
        public void QAfterGameOverPlacesTheScoreAndTheNameIsTyped()
        {
            using (Play play = new Play())
            {
                Score(play, 60);
                Assert.Equal(4, play["HighScorePos"]);
                Assert.NotEqual(0, play.Count(Color.Red, new Rectangle(300, 340, 200, 20)));

                // The Q that scored the run is not in the name; M and Q typed now are.
                play.Press(Keys.A, Keys.B, Keys.D7, Keys.Space, Keys.Back, Keys.M, Keys.Q, Keys.F1, Keys.Enter);
                Assert.Equal(new[] { 100, 90, 80, 70, 60, 60, 50, 40, 30, 20 }, Scores(play));
                Assert.Equal("AB7MQ", Names(play)[4]);
                Assert.Equal("Nobody", Names(play)[5]);
                Assert.Equal("HIGHSCORES", play.State);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(-1, play["HighScorePos"]);
                Assert.False((bool)play["NameEditing"]);
            }
        }

        [Fact]
        public void TableRules()
        {
            using (Play play = new Play())
            {
                // Below the lowest row: the table stays and nothing is typed.
                Score(play, 9);
                play.Press(Keys.A);
                Assert.Equal(Enumerable.Repeat("Nobody", 10), Names(play));
                Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }, Scores(play));
                Assert.Equal(-1, play["HighScorePos"]);
                play.Press(Keys.Q);
                Assert.Equal("TITLESCREEN", play.State);

                // Backspace on an empty name does nothing, and a name stops at 20 characters.
                Score(play, 20);
                Assert.Equal(8, play["HighScorePos"]);
                play.Press(Keys.Back);
                play.Press(Enumerable.Repeat(Keys.X, 25).ToArray());
                play.Press(Keys.Enter);
                Assert.Equal(new string('X', 20), Names(play)[8]);
                play.Press(Keys.Q);

                // A score at the top moves every row down, names and all, and the last drops out.
                Score(play, 100);
                Assert.Equal(0, play["HighScorePos"]);
                Assert.Equal(new[] { 100, 100, 90, 80, 70, 60, 50, 40, 30, 20 }, Scores(play));
                Assert.Equal(new string('X', 20), Names(play)[9]);
            }
        }
    }
}
