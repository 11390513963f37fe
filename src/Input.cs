using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace BitcoinTycoon
{
    /// <summary>
    /// Wrapper class for player input
    /// </summary>
    public class Input
    {
        /// <summary>
        /// Previous and current states per pad let a press be told apart from a hold.
        /// </summary>
        GamePadState[] lastPadState;
        GamePadState[] currentPadState;

        /// <summary>
        /// -1 means no pad has been chosen yet, so every query returns false or zero until Start is
        /// pressed.
        /// </summary>
        int pad_index = -1;

        public delegate void StartDelegate();
        public StartDelegate OnStart;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Input()
        {
            // PlayerIndex.Four is 3, so these arrays hold four slots, one per controller.
            lastPadState = new GamePadState[(int)PlayerIndex.Four + 1];
            currentPadState = new GamePadState[(int)PlayerIndex.Four + 1];
        }

        /// <summary>
        /// Update the state of any player controllers
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < (int)PlayerIndex.Four + 1; i++)
            {
                // The old state must be saved before reading the new one, or press detection would
                // compare a frame with itself.
                lastPadState[i] = currentPadState[i];
                currentPadState[i] = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.Circular);

                // The first pad, in index order, that shows Start pressed becomes the player's pad
                // and stays fixed after that.
                if (pad_index == -1)
                {
                    if (currentPadState[i].Buttons.Start == ButtonState.Pressed)
                    {
                        pad_index = i;
                        OnStart();
                    }

                }
            }
        }

        /// <summary>
        /// Test if a button has been pressed
        /// </summary>
        /// <param name="button">Button type</param>
        public bool IsButtonPressed(Buttons button)
        {
            if (pad_index == -1)
                return false; 

            // This is true only on the frame the button goes down, so Update must run exactly once
            // per frame.
            if (currentPadState[pad_index].IsButtonDown(button) == true && lastPadState[pad_index].IsButtonDown(button) == false)
                return true;

            return false;
        }

        /// <summary>
        /// Test of a button is being held down
        /// </summary>
        /// <param name="button">Button type</param>
        public bool IsButtonHeld(Buttons button)
        {
            if (pad_index == -1)
                return false; 

            return currentPadState[pad_index].IsButtonDown(button);
        }

        /// <summary>
        /// Get the left thumb-stick's state
        /// </summary>
        public Vector2 GetLeftThumbstick()
        {
            if (pad_index == -1)
                return Vector2.Zero;

            GamePadThumbSticks s = currentPadState[pad_index].ThumbSticks;
            // Y is negated because stick-up is positive while screen Y grows downward.
            return new Vector2(s.Left.X, -currentPadState[pad_index].ThumbSticks.Left.Y);
        }

        /// <summary>
        /// Get the right thumbstick's state
        /// </summary>
        public Vector2 GetRightThumbstick()
        {
            if (pad_index == -1)
                return Vector2.Zero;

            GamePadThumbSticks s = currentPadState[pad_index].ThumbSticks;
            return new Vector2(s.Right.X, -currentPadState[pad_index].ThumbSticks.Right.Y);
        }
    }
}
