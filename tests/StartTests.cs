/*
 * Checks that the frames run by Play's constructor leave the game on the title screen, with its
 * content loaded and music playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace FlyByShooting.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstFrameLoadsAllContentShowsTheTitleAndPlaysTheMusic()
        {
            using (Play play = new Play())
            {
                // Each listed field must already be set by the time those first frames have run.
                foreach (string name in new[] { "font1", "font2", "Music1", "soundEffect", "TitleScreenTitle", "TitleScreenMenu1", "TitleScreenMenu2",
                                                "TitleBee1a", "TitleBee1b", "TitleBee2", "TitleBee3", "Fence", "Grass", "Explosion", "BulletTexture", "Bullet1EnemyTexture" })
                    Assert.NotNull(play[name]);
                Assert.Equal("TITLESCREEN", play.State);
                // The title's top-left strip is black, the area at (240, 30) has no black, and red
                // shows near the lower-right corner.
                Assert.Equal(200 * 20, play.Count(Color.Black, new Rectangle(0, 0, 200, 20)));
                Assert.Equal(0, play.Count(Color.Black, new Rectangle(240, 30, 100, 100)));
                Assert.NotEqual(0, play.Count(Color.Red, new Rectangle(650, 550, 150, 45)));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
