// Stand-in for NGUI, the outside UI kit: the widgets (labels, sprites, textures), buttons with their
// onClick lists, sliders, inputs, grids and draggable panels that the game's screens use, and the
// EventDelegate that buttons and sliders run. Rendering and touch handling are not stood in for: the
// host presses a button by calling its OnClick, as NGUI's event system would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback callback;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Set(MonoBehaviour target, Callback call)
    {
        this.target = target;
        methodName = call.Method.Name;
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
        else if (target != null && methodName != null)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            method.Invoke(target, null);
        }
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (del != null && !list.Contains(del)) list.Add(del);
    }

    public static void Clear(List<EventDelegate> list)
    {
        list.Clear();
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = Color.white;

    // The button's own widget (its background) takes the colour of its state.
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = shouldBeEnabled ? defaultColor : disabledColor;
    }

    public void OnClick()
    {
        if (enabled && gameObject.activeInHierarchy) EventDelegate.Execute(onClick);
    }
}

public class UISlider : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float rawValue = 1f;

    public float value
    {
        get { return rawValue; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (clamped == rawValue) return;
            rawValue = clamped;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    // The typed text lives in the input's label, which is what the screens read.
    public string value
    {
        get { return label.text; }
        set { label.text = value; }
    }

    // The label already shows the value: there is nothing to redraw.
    public void UpdateLabel()
    {
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Lays out the active children in sibling order, on one line.
    public void Reposition()
    {
        int x = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(cellWidth * x++, 0f, child.localPosition.z);
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    // Scrolls back to the start of the content.
    public void ResetPosition()
    {
        transform.localPosition = startPosition;
    }
}
