using System;

namespace Example
{
    /// <summary>
    /// Starts the game (option --screen WxH, default 1080x1920), then runs the commands read from
    /// standard input, one a line.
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
            Host.Start(width, height);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Host.Run(line);
            }
        }
    }
}
