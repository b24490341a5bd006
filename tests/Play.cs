using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FlyByShooting.Tests
{
    /// <summary>
    /// A Random with chosen answers: Answer gets the arguments of Next(min, max) and returns the
    /// roll. By default it rolls min, so no bee spawns and no bee fires.
    /// </summary>
    class Dice : Random
    {
        public Func<int, int, int> Answer = (min, max) => min;

        public override int Next(int minValue, int maxValue)
        {
            return Answer(minValue, maxValue);
        }
    }

    /// <summary>
    /// The real Game1 as Program creates it, stepped one frame at a time with RunOneFrame. Keys are
    /// given through MonoGame's own Keyboard.SetKeys, which Run's event loop would otherwise fill.
    /// </summary>
    sealed class Play : IDisposable
    {
        const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly MethodInfo SetKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Game1 Game = new Game1();
        public readonly Dice Dice = new Dice();

        public Play()
        {
            MediaPlayer.Stop();
            SetKeys.Invoke(null, new object[] { new List<Keys>() });
            Game.RunOneFrame();
            this["random"] = Dice;
            // The first frame draws nothing that the back buffer keeps; the second shows it.
            Frame();
        }

        /// <summary>
        /// One Update and Draw of 1/60 s with these keys down and every other key up.
        /// </summary>
        public void Frame(params Keys[] down)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(down) });
            Game.ResetElapsedTime();
            Game.RunOneFrame();
        }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Frame(key);
                Frame();
            }
        }

        /// <summary>
        /// Steps frames with no key down until done is true, at most the given number of frames.
        /// </summary>
        public bool Until(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++)
                Frame();
            return done();
        }

        /// <summary>
        /// Makes the next frame spawn a bee at height y through Game1's own spawning code.
        /// </summary>
        public void Spawn(int y)
        {
            this["spawnTimer"] = 1.0;
            Dice.Answer = (min, max) => max == 4 ? 1 : max == 501 ? y : min;
            Frame();
            Dice.Answer = (min, max) => min;
        }

        public object this[string name]
        {
            get { return Get(Game, name); }
            set { Set(Game, name, value); }
        }

        public static object Get(object owner, string name)
        {
            return owner.GetType().GetField(name, Fields).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, Fields).SetValue(owner, value);
        }

        public string State
        {
            get { return this["gameState"].ToString(); }
        }

        /// <summary>
        /// How many pixels of the last drawn frame in the given area have this colour.
        /// </summary>
        public int Count(Color color, Rectangle area)
        {
            Color[] data = new Color[800 * 620];
            Game.GraphicsDevice.GetBackBufferData(data);
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (data[y * 800 + x] == color) count++;
            return count;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
