// The launcher's entry: starts the app, then each line typed on standard input is one touch or
// question (see Host.Run); the end of the input quits.
using System;

namespace Selrinor.Launcher
{
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Host.Run(line);
                if (line.Trim() == "quit")
                    return;
            }
            Host.Run("quit");
        }
    }
}
