/*
 * Creates the Game, runs its loop, then disposes it.
 */
namespace BitcoinTycoon
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var game = new Game())
                game.Run();
        }
    }
}
