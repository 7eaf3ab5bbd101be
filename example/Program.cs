// The start: builds the scene, then reads one command a line from standard input until the end
// of input or Escape on the start screen. An optional first argument seeds Random.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Engine.Seed(int.Parse(args[0]));
        Scene scene = new Scene();
        scene.Frame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string answer = scene.Command(line.Trim());
            if (answer != null) Console.WriteLine(answer);
        }
    }
}
