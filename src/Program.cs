namespace ProjectIsagoras
{
#if WINDOWS || XBOX
    internal static class Program
    {
        /// <summary>
        /// Entrada principal de la aplicación.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
#endif
}
