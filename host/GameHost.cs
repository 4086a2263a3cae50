// The host plays Unity's part for the game: it registers the scenes and prefabs, starts the web
// service stand-in, loads the boot scene, runs the frames and carries out the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public class GameHost : IDisposable
{
    readonly string dataFolder;
    readonly TextWriter output;
    Vector3 pointer;
    WebService service;

    public GameHost(string dataFolder, bool quiet, TextWriter output)
    {
        this.dataFolder = dataFolder;
        this.output = output;
        Engine.Quiet = quiet;
    }

    public void Start()
    {
        service = new WebService(dataFolder == null ? null : Path.Combine(dataFolder, "webservice.json"));
        Engine.HostMap["logs.example"] = "127.0.0.1:" + service.Start();
        Engine.DataFolder = dataFolder;
        Prefabs.Register();
        Engine.RegisterScene("Boot", () => new GameObject("Boot").AddComponent<Loading>());
        Engine.RegisterScene("TrackWork", Scene.BuildTrackWork);
        Engine.LoadScene("Boot");
        for (int i = 0; i < 600 && Application.loadedLevelName != "TrackWork"; i++) Engine.Step();
        Engine.Run(0.5f);
    }

    public void Dispose()
    {
        if (service != null) service.Stop();
    }

    /// <summary>Carries out one command; false once the player quits.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "click": Click(words[1], words[2], words.Skip(3).ToArray()); Engine.Step(); break;
                case "press": Press(words[1]); break;
                case "release": Engine.SetPointer(pointer, false); Engine.Step(); break;
                case "type": TypeText(words[1], string.Join(" ", words.Skip(2))); Engine.Step(); break;
                case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(words.Length > 1 ? words[1] : null); break;
                case "remote": Remote.Execute(words.Skip(1).ToArray(), output); Engine.Step(); break;
                case "answer": RateMe.Answer(words[1]); Engine.Step(); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (HostError e)
        {
            output.WriteLine(e.Message);
        }
        return !Engine.QuitRequested;
    }

    void Click(string target, string methodName, string[] args)
    {
        Component component = FindComponent(target);
        MethodInfo method = null;
        object[] values = null;
        for (Type t = component.GetType(); t != null && method == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
                values = Convert(m.GetParameters(), args);
                if (values != null)
                {
                    method = m;
                    break;
                }
            }
        }
        if (method == null) throw new HostError(target + " has no " + methodName + " taking " + args.Length + " argument(s)");
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static object[] Convert(ParameterInfo[] parameters, string[] args)
    {
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            try
            {
                if (type == typeof(string)) values[i] = args[i];
                else if (type.IsEnum) values[i] = Enum.Parse(type, args[i], true);
                else if (type == typeof(Color))
                {
                    float[] c = args[i].Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    values[i] = new Color(c[0], c[1], c[2]);
                }
                else values[i] = System.Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }
        return values;
    }

    static Type FindType(string name)
    {
        foreach (Assembly assembly in new[] { typeof(UIController).Assembly, typeof(UILabel).Assembly })
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name);
            if (type != null) return type;
        }
        throw new HostError("no type " + name);
    }

    static GameObject FindObject(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.parent == null && t.name == parts[0]).Select(t => t.gameObject).FirstOrDefault();
        Transform found = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
        if (found == null || !found.gameObject.activeInHierarchy) throw new HostError(path + " is not shown");
        return found.gameObject;
    }

    static Component FindComponent(string target)
    {
        int colon = target.LastIndexOf(':');
        if (colon >= 0)
        {
            Component c = FindObject(target.Substring(0, colon)).GetComponent(FindType(target.Substring(colon + 1)));
            if (c == null) throw new HostError(target + " is not there");
            return c;
        }
        Component active = UnityEngine.Object.FindObjectsOfType(FindType(target)).OfType<Component>().FirstOrDefault();
        if (active == null) throw new HostError(target + " is not shown");
        return active;
    }

    void Press(string name)
    {
        Collider control = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.name == name && c.enabled);
        if (control == null) throw new HostError(name + " is not shown");
        pointer = UIController.Instance.uiCamera.WorldToScreenPoint(control.transform.position);
        Engine.SetPointer(pointer, true);
        Engine.Step();
    }

    static void TypeText(string path, string text)
    {
        GameObject target = FindObject(path);
        UIInput input = target.GetComponent<UIInput>();
        if (input != null) input.value = text;
        else if (target.GetComponent<UILabel>() != null) target.GetComponent<UILabel>().text = text;
        else throw new HostError(path + " takes no text");
    }

    void Show(string path)
    {
        IEnumerable<Transform> roots = path == null
            ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            : new[] { FindObject(path).transform };
        foreach (Transform root in roots) ShowLabels(root, PathOf(root));
    }

    void ShowLabels(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) return;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) output.WriteLine(path + ": " + label.text.Replace("\r", "").Replace("\n", " / "));
        foreach (Transform child in t) ShowLabels(child, path + "/" + child.name);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}

public class HostError : Exception
{
    public HostError(string message) : base(message) { }
}
