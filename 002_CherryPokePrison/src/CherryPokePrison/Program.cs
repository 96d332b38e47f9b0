namespace VELRALIX.CherryPokePrison
{
    /// <summary>
    /// Entry point class for this program
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using(CherryPokePrison game = new CherryPokePrison())
            {
                game.Run();
            }
        }
    }
}
