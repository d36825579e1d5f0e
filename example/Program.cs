using System;
using ShowPathOnTabs.Core.Captioning;

namespace ShowPathOnTabs.Example
{
    /// <summary>Prints the caption of each open tab whose path is given as an argument.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (string path in args)
            {
                Console.WriteLine(path + " -> " + TabCaptionBuilder.Build(path, args));
            }
        }
    }
}
