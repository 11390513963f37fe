/*
 * The horizontal alignment choices for text: left, centre or right.
 */
namespace BitcoinTycoon
{
    public enum TextAlign
    {
        Left,
        Centre,
        Right
    }
}
