// Builds objects the way Unity's editor makes scenes and prefabs: named objects under parents, with
// components whose serialized fields, public or private, are set as the inspector sets them.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Make
{
    public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static BoxCollider2D Box(this GameObject go, float width, float height) => go.Add<BoxCollider2D>("size", new Vector2(width, height));

    public static void Set(object target, string name, object value)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            if (t.GetField(name, any) is { } f)
            {
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            if (t.GetProperty(name, any) is { } p)
            {
                p.SetValue(target, Convert(value, p.PropertyType));
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    // Numbers to the field's type; an array to the field's list type.
    static object Convert(object value, Type type) =>
        value is IConvertible && type.IsPrimitive ? System.Convert.ChangeType(value, type)
        : value is IEnumerable items && type.IsGenericType && !type.IsInstanceOfType(value) ? Activator.CreateInstance(type, items)
        : value;
}
