// What Unity's editor does when a scene or prefab is saved: every serialized field of the game's
// components holds something. Fields the scene joins by hand are set before Wire runs; Wire gives
// each remaining one a plain object named after the field (a child GameObject, or a child carrying
// the component the field asks for), or the scene's one instance of that component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
    static readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();

    // Set while the game runs, never in the editor: the cars and their parts, the race's camera rig.
    static readonly HashSet<string> runtime = new HashSet<string>
    {
        "UIController.carCameras", "RaceTiming.playerCarController", "RaceTiming.aiCarController",
        "MultiplayerManager.networkCar", "SetWrapProperties.wrapControl",
        "ApplyVehicleStyle.tempHoodScoop", "ApplyVehicleStyle.tempHoodCowl", "ApplyVehicleStyle.wrapControl",
        "ApplyVehicleStyle.hoodWrapControl", "ApplyVehicleStyle.scoopHoodWrapControl", "ApplyVehicleStyle.cowlHoodWrapControl",
        "RaceSetup.trackCityCenter", "RaceSetup.trackWarehouse", "RaceSetup.trackWorld", "RaceSetup.trackAirport", "RaceSetup.ghostCar"
    };

    public static void ClearSingles() { singles.Clear(); }

    /// <summary>Makes the component the one every otherwise empty field of its type points at.</summary>
    public static T Single<T>(T component) where T : Component
    {
        singles[component.GetType()] = component;
        return component;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        if (!active) child.SetActive(false);
        return child;
    }

    public static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    public static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel label = Child<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>Fills every empty serialized field of the game's components on the object and its children.</summary>
    public static void WireAll(GameObject root, bool sceneRefs)
    {
        foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (b.GetType().Assembly == typeof(UIController).Assembly) Wire(b, sceneRefs);
        }
    }

    public static void Wire(Component component, bool sceneRefs)
    {
        for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || runtime.Contains(t.Name + "." + f.Name)) continue;
                object value = f.GetValue(component);
                Type type = f.FieldType;
                if (type == typeof(string))
                {
                    if (value == null) f.SetValue(component, string.Empty);
                }
                else if (type.IsArray)
                {
                    if (value == null) f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (value == null || (value is UnityEngine.Object o && o == null))
                {
                    object made = Make(component.gameObject, f.Name, type, sceneRefs);
                    if (made != null) f.SetValue(component, made);
                }
            }
        }
    }

    static object Make(GameObject owner, string name, Type type, bool sceneRefs)
    {
        if (type == typeof(GameObject)) return Child(owner, name);
        if (type == typeof(Material)) return new Material { name = name };
        if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1) { name = name };
        if (!typeof(Component).IsAssignableFrom(type)) return null;
        if (sceneRefs)
        {
            Component single = singles.Values.FirstOrDefault(type.IsInstanceOfType);
            if (single != null) return single;
        }
        GameObject child = Child(owner, name);
        if (type == typeof(Transform)) return child.transform;
        Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : type;
        Component made = child.AddComponent(concrete);
        if (made is MonoBehaviour && concrete.Assembly == typeof(UIController).Assembly) Wire(made, sceneRefs);
        return made;
    }
}
