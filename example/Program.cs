// The start: runs the game from its menu and plays it from commands typed on standard input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Boot(args.Length > 0 ? args[0] : "playerprefs.txt");
        Console.WriteLine(Host.Show());
        Console.WriteLine(Host.Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (line.Trim() != "") Console.WriteLine(Host.Run(line));
    }
}
