// The start: dotnet run --project example [DATA_DIR]
// Loads StartScene, then reads one command a line from standard input until quit or its end.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Setup(args.Length > 0 ? args[0] : "Data");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Host.Execute(line);
            if (output != "")
                Console.WriteLine(output);
        }
    }
}
