using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BitcoinTycoon
{
    // independent renderable class from which the Text and Sprite classes inherit. can be used as a basis
    // to expand the types of renderable classes, made possible by defining the Draw method in subclasses.

    // this class handles the more trivial 2d characteristics of the renderable. moreover, it also contains
    // the code for simplistic transitions, using a timing function set by the user, and working within an
    // a normalized range. for transitions, sometimes the actual transition bounces past the final position
    // if the timing function, but what actually matters from the user is the changed state after __Apply__,
    // not really the actual, momentary state. 

    public abstract class IRenderable
    {
        #region delegates

        public delegate void TransitionEndDelegate();

        #endregion

        #region variables

        // a few values for IRenderable are protected to make anomoly testing easier for transitions

        #region public variables

        public Vector2 position = new Vector2();
        /// <summary>
        /// An alpha of 0 would mean invisible; opaque black is the default until subclasses set
        /// their own colour.
        /// </summary>
        public Color color = new Color(0, 0, 0, 255);
        public Vector2 scale = new Vector2(1, 1);
        public float angle = 0;
        public float z_index = 0;
     
        /// <summary>
        /// Seconds for a full transition; UpdateTransition divides dt by it, so zero must not be
        /// used.
        /// </summary>
        public float transition_time = 1;
        public TransitionEndDelegate OnTransitionEnd;

        #endregion

        #region private variables

        TimingFunction _transition_function;
        float _transition_time = 1f;
        bool _transition_running;

        protected Vector2 lerp_position = new Vector2();
        protected Vector2 _scale = new Vector2(1, 1);
        protected float _angle = 0;
        protected Color lerp_color = new Color(0, 0, 0, 255);

        Vector2 start_position = new Vector2();
        Color start_color = new Color(0, 0, 0, 255);

        #endregion

        #endregion

        #region properties

        // force visibility shortcut

        public bool visible { get { return (color.A != 0); } set { color.A = (byte)(value ? 255 : 0); } }

        /// <summary>
        /// With TimingFunction.None, rendering uses position and color directly and no transition
        /// runs.
        /// </summary>
        public bool transition_enabled { get { return transition_function != TimingFunction.None; } }

        // set the transition function and call apply

        public TimingFunction transition_function
        {
            get { return _transition_function; }
            set
            {
                // Apply comes before the switch so the new function starts from the current state
                // and does not animate from stale start values.
                Apply();
                _transition_function = value;
            }
        }
        
        #endregion 

        #region methods

        #region outside 

        public abstract void Draw(SpriteBatch spriteBatch, Vector2 offset);

        // update transition

        public virtual void Update(float dt)
        {
            if (transition_enabled)
            {
                UpdateTransition(dt);
            }
        }

        #endregion

        #region transition

        private void UpdateTransition(float dt)
        {
            // check if new transition is neccessary

            if (!_transition_running && Changed())
            {
                // A transition begins only when none is running; changes made mid-transition move
                // the target that the lerp is heading to.
                _transition_time = 0;
                _transition_running = true;
            }

            // no need to update transition if it's finished

            if (_transition_running && _transition_time < 1)
            {
                // make sure it doesn't accumulate past the boundary

                _transition_time = Math.Min(1, _transition_time + dt / transition_time);

                // calculate some transition values based on the designated timing function

                lerp_position.X = GetLerp(start_position.X, position.X);
                lerp_position.Y = GetLerp(start_position.Y, position.Y);

                // Byte casts truncate, so a channel may stop one short until the end branch copies
                // the target state.
                lerp_color.R = (byte)GetLerp(start_color.R, color.R);
                lerp_color.G = (byte)GetLerp(start_color.G, color.G);
                lerp_color.B = (byte)GetLerp(start_color.B, color.B);
                lerp_color.A = (byte)GetLerp(start_color.A, color.A);
            }
            else if (_transition_time == 1 && _transition_running) // transition has ended, stop it!!!
            {
                _transition_running = false;
                start_position = position.Clone();
                start_color = color.Clone();

                // cue script to handle events when specific transitions (e.g. finishing a bounce)

                if (OnTransitionEnd != null)
                {
                    // The handler may set new targets or a new OnTransitionEnd, which then takes
                    // effect from the next Update.
                    OnTransitionEnd();
                }
            }
        }

        // return position value, either the original position or the trasitioned one

        protected Vector2 RenderPosition()
        {
            if (!transition_enabled)
            {
                return position;
            }

            return lerp_position;
        }

        // likewise for color value

        protected Color RenderColor()
        {
            if (!transition_enabled)
            {
                return color;
            }

            return lerp_color;
        }

        // determine whether a new tranition will take place

        private bool Changed()
        {
            // Compares against start values; Apply resets them, which is why a change just before
            // Apply never animates.
            return !position.Equals(start_position) || !color.Equals(start_color);
        }

        // calculate a current transition value based on starting value, ending value, and transitional 
        // value, which uses one of the four available timing functions

        private float GetLerp(float value_a, float value_b)
        {
            double value = 0;

            if (transition_function == TimingFunction.Linear)
            {
                value = _transition_time;
            }
            else if (transition_function == TimingFunction.EaseIn)
            {
                value = Math.Pow(_transition_time, 2);
            }
            else if (transition_function == TimingFunction.EaseInOut)
            {
                // A half cosine: 0 at t=0, 0.5 at t=0.5, 1 at t=1.
                value = 0.5 - Math.Cos(_transition_time * Math.PI) / 2;
            }
            else if (transition_function == TimingFunction.BounceIn)
            {
                // this is a method which uses the timing function to interpolate a bouncing effect that 
                // will eventually reach the true value

                value = 1 - Math.Abs(Math.Cos(Math.Pow(_transition_time, 1.5) * Math.PI * 2.5)) * (1 - _transition_time);
            }

            return value_a * (1 - (float)value) + value_b * (float)value;
        }

        // apply changes, stop any transitions, and update rendering positions.

        public void Apply()
        {
            // Both start and lerp take the current values, so the object snaps there and Changed()
            // reports false until something moves.
            start_position = position.Clone();
            lerp_position = position.Clone();
            start_color = color.Clone();
            lerp_color = color.Clone();
            
            _angle = angle;
            _scale = scale; 
            
            _transition_running = false;
            _transition_time = 0;
        }
        #endregion
        #endregion
    }
}
