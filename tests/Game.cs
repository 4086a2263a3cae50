// Runs the game through the host, as a player does, each in its own load context so that every
// Game is a fresh device: the game's static state starts anew, as it does when the app starts.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public sealed class Game : IDisposable
{
    /// <summary>
    /// Only Host, NoLimit and Stubs load into this context. Returning null leaves every other
    /// assembly to the default context, which all Games share.
    /// </summary>
    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            if (name.Name == "Host" || name.Name == "NoLimit" || name.Name == "Stubs")
            {
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
            return null;
        }
    }

    readonly Context context = new Context();
    readonly object host;
    readonly StringWriter output = new StringWriter();
    public readonly string Data;

    /// <param name="requireKey">the device runs a build that asks for its unlock code (host: --require-key)</param>
    public Game(string data = null, bool requireKey = false)
    {
        // Without data, a new temp folder makes a new device. Passing an earlier Game's Data
        // reopens that device's saved state.
        Data = data ?? Directory.CreateTempSubdirectory("nolimit").FullName;
        Type type = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("GameHost");
        host = Activator.CreateInstance(type, Data, true, requireKey, output);
        // What Start prints is captured too, but Do clears it before running its first command.
        Capture(() => type.GetMethod("Start").Invoke(host, null));
    }

    /// <summary>Carries out the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        // Cleared first so each Do returns only the output of its own commands.
        output.GetStringBuilder().Clear();
        MethodInfo execute = host.GetType().GetMethod("Execute");
        Capture(() =>
        {
            // An exception from one command stops the remaining ones and reaches the test wrapped
            // in a TargetInvocationException.
            foreach (string command in commands) execute.Invoke(host, new object[] { command });
        });
        return output.ToString();
    }

    /// <summary>Calls a static method of the game's or a stand-in's type on this device.</summary>
    public object Call(string assembly, string type, string method, params object[] args)
    {
        return context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type).GetMethod(method).Invoke(null, args);
    }

    void Capture(Action action)
    {
        TextWriter console = Console.Out;
        // Restored in finally, so a failing command still leaves Console.Out as it was.
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
    }

    /// <summary>
    /// The data folder is kept, which is how tests reopen a device after disposing it.
    /// </summary>
    public void Dispose()
    {
        ((IDisposable)host).Dispose();
    }
}
