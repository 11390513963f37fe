using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace BitcoinTycoon
{
    // loads and plays randomized looping songs utilized by the media player

    public class Music
    {
        #region variables

        List<Song> songs = new List<Song>();
        Song win;
        float fade;
        string fade_to;

        #endregion

        #region initialize

        // load songs, register player events to reset upon change for looping

        public void LoadContent(ContentManager Content)
        {
            songs.Add(Content.Load<Song>("Music/cz_candlepower"));
            songs.Add(Content.Load<Song>("Music/cz_divider"));
            songs.Add(Content.Load<Song>("Music/cz_wonder_cycle"));
            win = Content.Load<Song>("Music/km_hero_down");
           
            // The handler runs on every state change, so any stop or pause starts another random
            // song, which is how music loops.
            MediaPlayer.MediaStateChanged += MediaStateChanged;
        }

        #endregion

        #region methods

        // check if song finished, loop otherwise

        private void MediaStateChanged(object sender, EventArgs e)
        {
            // Also fires after PlayWin's song ends, so the win music is followed by a random
            // track.
            if (MediaPlayer.State != MediaState.Playing) PlayRandom();
        }

        public void PlayRandom()
        {
            // Songs can repeat back to back, since the pick ignores the previous one.
            MediaPlayer.Play(songs[Extensions.Random.Next(0, songs.Count)]);
        }

        public void PlayWin()
        {
            MediaPlayer.Play(win);
        }

        #endregion
    }
}
