/*
 * Loads a fixed list of sound effects into a dictionary keyed by name and plays them by name, with
 * helpers that pick a random variant or use a lower volume.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace BitcoinTycoon
{
    public class Sound
    {
        #region variables

        string[] names = new string[] { "paper1", "paper2", "paper3", "coin1", "coin2", "coin3", "thud", "click" };
        Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();

        #endregion

        #region methods

        public void LoadContent(ContentManager Content)
        {
            foreach (string name in names)
            {
                SoundEffect sound = Content.Load<SoundEffect>("Sound/" + name);
                // Keys are the bare names, so Play needs one of the names entries, and LoadContent
                // must run before any Play.
                sounds[name] = sound;
            }
        }

        public void Play(string name)
        {
            Play(name, 1f);
        }

        public void Play(string name, float volume)
        {
            // Pitch and pan stay at zero, and an unknown name throws from the dictionary lookup.
            sounds[name].Play(volume, 0, 0);
        }

        public void PlayPaper()
        {
            // Next(1, 4) excludes 4, so this picks paper1 to paper3.
            Play("paper" + Extensions.Random.Next(1, 4), 0.6f);
        }

        public void PlayCoin()
        {
            Play("coin" + Extensions.Random.Next(1, 4));
        }

        public void PlayClick()
        {
            Play("click", 0.6f);
        }

        #endregion
    }
}
