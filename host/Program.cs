// Starts the game the way Unity would and plays the player's script:
//   dotnet run --project host -- [--save DIR] [SCRIPT]
// The script comes from the file named, else from standard input.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string save_dir = "save";
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save") save_dir = args[++i];
            else script = args[i];
        }
        GameHost host = new GameHost(save_dir);
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        if (host.Run(input, Console.Out)) host.Quit();
        return 0;
    }
}
