// The start: `Host [--data DIR] [--quiet] [SCRIPT]` runs the game and reads the player's commands
// from SCRIPT, else from standard input.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, script = null;
        bool quiet = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--quiet") quiet = true;
            else script = args[i];
        }
        TextReader input = script == null ? Console.In : new StreamReader(script);
        using (GameHost host = new GameHost(data, quiet, Console.Out))
        {
            host.Start();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (script != null && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
                if (!host.Execute(line)) break;
            }
        }
        return 0;
    }
}
