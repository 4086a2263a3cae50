// The host plays Unity's part for the game: it registers the scenes and prefabs, starts the web
// service stand-in, loads the boot scene, runs the frames and carries out the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs the game for a script of player commands. Start must run before Execute. The pointer field
/// is the one piece of state that commands share: press sets it, drag moves it, and release lifts
/// it again.
/// </summary>
public class GameHost : IDisposable
{
    /// <summary>
    /// May be null: the web service then gets no file path, and Engine.DataFolder is set to null.
    /// </summary>
    readonly string dataFolder;
    readonly TextWriter output;
    /// <summary>
    /// The screen position last pressed or dragged to. A release with no press before it lifts the
    /// pointer at the default (0,0,0).
    /// </summary>
    Vector3 pointer;
    /// <summary>
    /// Stays null until Start runs, so Dispose checks it first.
    /// </summary>
    WebService service;

    /// <param name="requireKey">the device runs a requireKey build: the game asks for its unlock code</param>
    public GameHost(string dataFolder, bool quiet, bool requireKey, TextWriter output)
    {
        this.dataFolder = dataFolder;
        this.output = output;
        // Both settings are static and are set here, before Start registers or loads any scene.
        Engine.Quiet = quiet;
        Scene.RequireKey = requireKey;
    }

    public void Start()
    {
        service = new WebService(dataFolder == null ? null : Path.Combine(dataFolder, "webservice.json"));
        // service.Start() gives the port. Mapping the host name to that loopback port before
        // LoadScene means the mapping already exists when the boot scene's code runs.
        Engine.HostMap["logs.example"] = "http://127.0.0.1:" + service.Start();
        Remote.Service = service;
        Engine.DataFolder = dataFolder;
        // Prefabs and both scenes are registered before the boot scene is loaded.
        Prefabs.Register();
        Engine.RegisterScene("Boot", () => new GameObject("Boot").AddComponent<Loading>());
        Engine.RegisterScene("TrackWork", Scene.BuildTrackWork);
        Engine.LoadScene("Boot");
        // At most 600 steps while waiting for TrackWork. If it never loads, Start goes on without
        // an error and still runs half a second more.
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
        // Splitting on single spaces with empty entries removed means runs of spaces act as one
        // separator. Tabs inside the line are not separators.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # change nothing and keep the session going.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        // Only HostError becomes a printed message; any other exception leaves Execute.
        try
        {
            switch (words[0])
            {
                // Example: "click Menu/Play:UIButton OnClick" calls OnClick with no arguments,
                // then steps the engine once.
                case "click": Remote.Need(words, 3, "click TARGET METHOD [ARG...]"); Click(words[1], words[2], words.Skip(3).ToArray()); Engine.Step(); break;
                case "press": Remote.Need(words, 2, "press NAME"); Press(words[1]); break;
                case "drag": Remote.Need(words, 3, "drag DX DY"); Drag(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f)); break;
                // The button is lifted at the last pressed or dragged position.
                case "release": Engine.SetPointer(pointer, false); Engine.Step(); break;
                // The text is rebuilt from the words after the path, joined by single spaces. So
                // "type Name Big  Red" sets "Big Red", and "type Name" sets an empty string.
                case "type": Remote.Need(words, 2, "type PATH TEXT"); TypeText(words[1], string.Join(" ", words.Skip(2))); Engine.Step(); break;
                case "wait": Remote.Need(words, 2, "wait SECONDS|PATH"); Wait(words[1]); break;
                case "show": Show(words.Length > 1 ? words[1] : null); break;
                case "look": Remote.Need(words, 2, "look PATH"); LookAt(words[1]); break;
                case "remote": Remote.Execute(words.Skip(1).ToArray(), output); Engine.Step(); break;
                case "answer": Remote.Need(words, 2, "answer rate|remind|cancel"); Answer(words[1]); Engine.Step(); break;
                // Quit ends the session at once, without checking QuitRequested.
                case "quit": return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (HostError e)
        {
            output.WriteLine(e.Message);
        }
        // Even after a command that succeeded, the session ends once the game itself has requested
        // to quit.
        return !Engine.QuitRequested;
    }

    // The device's own question (the rate prompt): the player taps one of its buttons.
    static void Answer(string choice)
    {
        // Answering with no question pending is reported as a HostError. Nothing else is done.
        if (RateMe.Question == null) throw new HostError("the device asks nothing");
        if (choice != "rate" && choice != "remind" && choice != "cancel") throw new HostError("answer rate, remind or cancel");
        RateMe.Answer(choice);
    }

    /// <summary>
    /// Walks from the component's own type up through its base types, so a method declared lower
    /// down wins over one of the same name higher up. At each level, same-named methods with the
    /// right argument count are tried in GetMethods order. The first one whose parameters can all
    /// be converted is used.
    /// </summary>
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
                // A null result means one argument would not convert, so the next overload is
                // tried.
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
            // An exception thrown inside the called method is logged rather than raised. The
            // command therefore still steps the engine afterwards.
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// Strings pass as they are, enum names match without regard to case, colours use ParseColor,
    /// and anything else goes through ChangeType with the invariant culture. So "1.5" becomes a
    /// float whatever the machine's culture. Any failure returns null instead of throwing.
    /// </summary>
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
                else if (type == typeof(Color)) values[i] = ParseColor(args[i]);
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
        // Only the simple type name is matched, so the namespace is ignored. The first assembly
        // that has a type of that name decides.
        foreach (Assembly assembly in new[] { typeof(UIController).Assembly, typeof(UILabel).Assembly })
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name);
            if (type != null) return type;
        }
        throw new HostError("no type " + name);
    }

    // `wait SECONDS` runs the frames; `wait PATH` runs them until PATH is shown (as a player watches the tree
    // or the shift light), at most a minute.
    static void Wait(string what)
    {
        float seconds;
        // A numeric argument is always read as seconds, so a path that parses as a number cannot
        // be waited on.
        if (float.TryParse(what, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Engine.Run(seconds);
            return;
        }
        // Up to 3600 steps. The check after the loop tells a timeout apart from success.
        for (int i = 0; i < 3600 && !Shown(what); i++) Engine.Step();
        if (!Shown(what)) throw new HostError(what + " is not shown");
    }

    // A widget faded out (the shift light when off) is not seen.
    static bool Shown(string path)
    {
        try
        {
            UIWidget widget = FindObject(path).GetComponent<UIWidget>();
            // An object with no UIWidget counts as shown once it is found and active. A widget
            // counts as shown only when its alpha is above zero.
            return widget == null || widget.color.a > 0f;
        }
        catch (HostError) { return false; }
    }

    static GameObject FindObject(string path)
    {
        // Only the first slash splits off the root name. Of the objects with no parent, the first
        // one with that name is used.
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.parent == null && t.name == parts[0]).Select(t => t.gameObject).FirstOrDefault();
        Transform found = root == null ? null : parts.Length == 1 ? root.transform : Descend(root.transform, parts[1]);
        // An object that exists but is inactive in the hierarchy is reported as not shown.
        if (found == null || !found.gameObject.activeInHierarchy) throw new HostError(path + " is not shown");
        return found.gameObject;
    }

    // "List/Row(Clone)#2/Name": #2 picks the second child of that name (the rows of a list share one).
    static Transform Descend(Transform t, string path)
    {
        foreach (string part in path.Split('/'))
        {
            string[] named = part.Split('#');
            // "Row#3" skips two same-named children. A part with no # or with no number after it
            // takes the first child.
            int skip = named.Length > 1 && int.TryParse(named[1], out int n) ? n - 1 : 0;
            // Once a part has no match, t stays null through every part after it.
            t = t == null ? null : t.Cast<Transform>().Where(c => c.name == named[0]).Skip(skip).FirstOrDefault();
        }
        return t;
    }

    static Component FindComponent(string target)
    {
        // "Path:Type" picks that type's component on the object at Path, splitting at the last
        // colon. Without a colon, the first object of that type found anywhere is used.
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
        // The first enabled collider with that name is pressed. Its world position is projected
        // through the UI camera to get the screen point.
        Collider control = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.name == name && c.enabled);
        if (control == null) throw new HostError(name + " is not shown");
        pointer = UIController.Instance.uiCamera.WorldToScreenPoint(control.transform.position);
        Engine.SetPointer(pointer, true);
        Engine.Step();
    }

    // `drag DX DY`: the held pointer moves by that many pixels over a few frames, as a finger does.
    void Drag(Vector3 by)
    {
        // Drag needs the button still held from a press, with no release since.
        if (!Input.GetMouseButton(0)) throw new HostError("press first");
        Vector3 from = pointer;
        // Five steps, each adding a fifth of the offset. Dragging 100 0 from (200,300) passes x =
        // 220, 240, 260, 280, 300. A second drag therefore continues from where the first one
        // stopped.
        for (int i = 1; i <= 5; i++)
        {
            pointer = from + by * (i / 5f);
            Engine.SetPointer(pointer, true);
            Engine.Step();
        }
    }

    static void TypeText(string path, string text)
    {
        GameObject target = FindObject(path);
        // The checks run in this order, so an object with both an input and a label gets its text
        // through the input.
        if (target.GetComponent<UIInput>() is UIInput input) input.value = text;
        else if (target.GetComponent<UILabel>() is UILabel label) label.text = text;
        else if (target.GetComponent<UISlider>() is UISlider slider) slider.value = float.Parse(text, CultureInfo.InvariantCulture);
        else if (target.GetComponent<ColorPickerUnityUI>() is ColorPickerUnityUI picker) picker.value = ParseColor(text);
        else throw new HostError(path + " takes no text");
    }

    // "r,g,b", each 0 to 1.
    static Color ParseColor(string text)
    {
        // Components past the third are ignored. Alpha keeps Color's default.
        float[] c = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Color(c[0], c[1], c[2]);
    }

    void Show(string path)
    {
        // Given a path, only that subtree is listed. The subtree's own path is built from raw
        // names, without #n.
        IEnumerable<Transform> roots = path == null
            ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            : new[] { FindObject(path).transform };
        foreach (Transform root in roots) ShowLabels(root, PathOf(root));
    }

    void ShowLabels(Transform t, string path)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        UILabel label = t.GetComponent<UILabel>();
        // Carriage returns are dropped and line breaks become " / ", so each label prints on one
        // line.
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) output.WriteLine(path + ": " + label.text.Replace("\r", "").Replace("\n", " / ") + Tint(label));
        UISlider slider = t.GetComponent<UISlider>();
        if (slider != null && slider.enabled) output.WriteLine(path + ": " + slider.value.ToString("0.000", CultureInfo.InvariantCulture));
        CircularGauage gauge = t.GetComponent<CircularGauage>();
        if (gauge != null && gauge.enabled) output.WriteLine(path + ": " + gauge.value.ToString("0", CultureInfo.InvariantCulture));
        // Child paths use the #n form, so any printed path can be given back to other commands.
        foreach (Transform child in t) ShowLabels(child, path + "/" + Numbered(child));
    }

    // `look PATH`: how the object at PATH stands (its local angles, whole degrees), then what is drawn under it.
    void LookAt(string path)
    {
        Transform t = FindObject(path).transform;
        Vector3 angles = t.localRotation.eulerAngles;
        // Each angle is rounded before the modulo, so 359.6 prints as 0, not 360.
        output.WriteLine(path + ": rotation " + string.Join(",", new[] { angles.x, angles.y, angles.z }.Select(a => Mathf.RoundToInt(a) % 360)));
        Look(t, path);
    }

    // What is drawn under PATH, as the player sees it: each shown picture by name, and each shown mesh
    // with what the game set on its materials (the paint's colour and shine, the wrap's layers).
    void Look(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) return;
        UITexture picture = t.GetComponent<UITexture>();
        if (picture != null && picture.mainTexture != null) output.WriteLine(path + ": " + picture.mainTexture.name);
        Renderer mesh = t.GetComponent<Renderer>();
        ParticleSystem particles = t.GetComponent<ParticleSystem>();
        // A particle system's renderer is listed only while the system plays.
        if (mesh != null && mesh.enabled && (particles == null || particles.isPlaying)) output.WriteLine(path + ": " + string.Join(" / ", mesh.materials.Select(Describe)));
        foreach (Transform child in t) Look(child, path + "/" + Numbered(child));
    }

    static string Describe(Material material)
    {
        // Each property prints its key, then its value: colours as [r,g,b], floats with up to
        // three decimals, vectors as x,y. Any other value, such as null, prints as none.
        return material.name + string.Concat(material.Properties.Select(p => " " + p.Key + " " + (p.Value switch
        {
            Color c => Rgb(c),
            float f => f.ToString("0.###", CultureInfo.InvariantCulture),
            Vector2 v => v.x.ToString("0.###", CultureInfo.InvariantCulture) + "," + v.y.ToString("0.###", CultureInfo.InvariantCulture),
            Texture texture => texture.name,
            _ => "none"
        })));
    }

    // The second and later children of one name show as Name#2, Name#3, as Descend finds them.
    static string Numbered(Transform child)
    {
        // Counts the earlier siblings with the same name. The first prints as the bare name, and
        // the third as Name#3.
        int n = child.parent.Cast<Transform>().TakeWhile(c => c != child).Count(c => c.name == child.name);
        return n == 0 ? child.name : child.name + "#" + (n + 1);
    }

    // A button's text takes the colour of its state (e.g. a setting's On or Off): shown as [r,g,b].
    static string Tint(UILabel label)
    {
        // Only labels on a UIButton object get a tint, and white is left out.
        return label.GetComponent<UIButton>() == null || label.color == Color.white ? string.Empty : " " + Rgb(label.color);
    }

    /// <summary>
    /// Channels are scaled to 0–255 and rounded: (1,0.2,0) gives [255,51,0].
    /// </summary>
    static string Rgb(Color c) { return "[" + string.Join(",", new[] { c.r, c.g, c.b }.Select(v => Mathf.RoundToInt(v * 255))) + "]"; }

    /// <summary>
    /// Uses the raw names, with no #n numbering.
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}

/// <summary>
/// Execute prints its message; the session carries on.
/// </summary>
public class HostError : Exception
{
    public HostError(string message) : base(message) { }
}
