using System;

namespace Example
{
    /// <summary>
    /// Starts the game (option --screen WxH, default 1080x1920), then runs the commands read from
    /// standard input, one a line; leading `player` lines put scores on the board before the game
    /// starts and signs in.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int width = 1080;
            int height = 1920;
            int index = Array.IndexOf(args, "--screen");
            if (index >= 0 && index + 1 < args.Length)
            {
                string[] size = args[index + 1].Split('x');
                width = int.Parse(size[0]);
                height = int.Parse(size[1]);
            }
            string line = Console.ReadLine();
            while (line != null && line.StartsWith("player "))
            {
                Host.Run(line);
                line = Console.ReadLine();
            }
            Host.Start(width, height);
            while (line != null)
            {
                Host.Run(line);
                line = Console.ReadLine();
            }
        }
    }
}
