/*
 * Names the easing curves a transition can use, plus None.
 */
namespace BitcoinTycoon
{
    public enum TimingFunction
    {
        None,
        Linear,
        EaseIn,
        EaseInOut,
        BounceIn
    }
}
