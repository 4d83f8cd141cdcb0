// The start: builds the first scene and reads the host's commands, one a line, from standard input.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host host = new Host(System.Console.Out);
        string line;
        while (!Application.quitRequested && (line = System.Console.ReadLine()) != null)
        {
            host.Do(line);
        }
    }
}
