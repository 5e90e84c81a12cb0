using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene and runs the commands typed on standard input, one a line, until
/// the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.Build();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
