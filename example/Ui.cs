using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tiny builders for the host's scenes: named objects and views, wired buttons, fields set as a
/// scene sets them, blank placeholder art.
/// </summary>
public static class Ui
{
    const BindingFlags AnyField = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>A plain object under parent (or at the root), active or not.</summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>A UI object: a RectTransform of the given size under parent.</summary>
    public static RectTransform Rect(string name, Transform parent, float width = 100f, float height = 100f, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = go.GetComponent<RectTransform>();
        if (parent != null)
        {
            rt.SetParent(parent, false);
        }
        rt.sizeDelta = new Vector2(width, height);
        go.SetActive(active);
        return rt;
    }

    /// <summary>A UI child holding a new component T.</summary>
    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Rect(name, parent, 100f, 100f, active).gameObject.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        var image = Add<Image>(name, parent);
        image.sprite = Sprite(name);
        return image;
    }

    /// <summary>
    /// A Button named name whose click calls target's method (named name when method is null), with
    /// arg when given.
    /// </summary>
    public static Button Button(string name, Transform parent, Component target, string method = null, object arg = null, bool active = true)
    {
        return Click(Rect(name, parent, 100f, 100f, active).gameObject, target, method ?? name, arg);
    }

    /// <summary>
    /// Adds to go a Button whose click calls target's method. The call is kept as data (ClickCall),
    /// so a clone of a prefab calls its own clone of target, as a scene's saved click does.
    /// </summary>
    public static Button Click(GameObject go, Component target, string method, object arg = null)
    {
        var button = go.AddComponent<Button>();
        var call = go.AddComponent<ClickCall>();
        call.target = target;
        call.method = method;
        call.arg = arg;
        return button;
    }

    /// <summary>
    /// For each named field of owner (private ones too), makes a child view named after it as the
    /// field's type asks (GameObject, Transform, Sprite, or a component such as Text or Image) and
    /// sets the field.
    /// </summary>
    public static void Views(Component owner, params string[] fields)
    {
        foreach (var field in fields)
        {
            var type = Field(owner, field).FieldType;
            object view;
            if (type == typeof(Sprite))
            {
                view = Sprite(field);
            }
            else if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                var rt = Rect(field, owner.transform);
                view = type == typeof(GameObject) ? rt.gameObject : rt;
            }
            else if (type == typeof(Image))
            {
                view = Image(field, owner.transform);
            }
            else
            {
                view = Rect(field, owner.transform).gameObject.AddComponent(type);
            }
            Set(owner, field, view);
        }
    }

    /// <summary>Sets a field, private [SerializeField] ones included, as a scene does.</summary>
    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    /// <summary>Reads a field, private ones included.</summary>
    public static T Field<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    static FieldInfo Field(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, AnyField);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>A blank 1x1 placeholder sprite.</summary>
    public static Sprite Sprite(string name)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new UnityEngine.Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>A silent one-second placeholder clip.</summary>
    public static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    /// <summary>Turns root into a prefab asset (Engine.MakeAsset) and returns it.</summary>
    public static GameObject Asset(GameObject root)
    {
        Engine.MakeAsset(root);
        return root;
    }
}
