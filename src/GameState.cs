/*
 * Names the phases of play: start, tutorial, game and end.
 */
namespace BitcoinTycoon
{
    public enum GameState
    {
        Start,
        Tutorial,
        Game,
        End
    }
}
