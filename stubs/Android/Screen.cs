// Part of the host stand-in: what the screen shows is printed one line per thing shown, so line
// breaks inside a text become spaces.
using System;
using System.Text.RegularExpressions;

namespace Android
{
    public static class Screen
    {
        public static void Print(string line)
        {
            Console.WriteLine(Regex.Replace(line, @"\s*[\r\n]+\s*", " "));
        }
    }
}
