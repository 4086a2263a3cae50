// The start: `Host [--data DIR] [--quiet] [--require-key] [SCRIPT]` runs the game and reads the
// player's commands from SCRIPT, else from standard input. --require-key: a build that asks for its
// unlock code.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, script = null;
        bool quiet = false, requireKey = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--quiet") quiet = true;
            else if (args[i] == "--require-key") requireKey = true;
            else script = args[i];
        }
        TextReader input = script == null ? Console.In : new StreamReader(script);
        using (GameHost host = new GameHost(data, quiet, requireKey, Console.Out))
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
