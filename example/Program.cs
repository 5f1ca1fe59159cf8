using System;

namespace Example
{
    /// <summary>
    /// Starts the game as the engine would, then reads commands from standard input and prints the
    /// status line after each one. End of input, or "quit", ends it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            Console.WriteLine(host.Status());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Console.WriteLine(host.Run(line));
        }
    }
}
