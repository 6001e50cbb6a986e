using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>What Unity's Inspector does for the scenes and the user: set a field, and show an object.</summary>
public static class Inspector
{
    /// <summary>
    /// Non-public members are included so private serialized fields can be set and shown.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Finds a scene object by name, active or not.</summary>
    public static GameObject Find(string name) => EngineHost.SceneObjects.FirstOrDefault(o => o.name == name)
        ?? throw new ArgumentException("no object named " + name);

    /// <summary>Sets a field or property, private ones included, as the Inspector writes serialized fields.</summary>
    public static void Set(object target, string member, object value)
    {
        // GetField on a derived type does not return private fields of its base classes, so each
        // level is searched on its own, nearest type first.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            if (type.GetField(member, Members | BindingFlags.DeclaredOnly) is FieldInfo f)
            {
                // Only strings are parsed; any other value must already be of the member's type,
                // since SetValue converts nothing.
                f.SetValue(target, value is string s ? Parse(s, f.FieldType) : value);
                return;
            }
            if (type.GetProperty(member, Members | BindingFlags.DeclaredOnly) is PropertyInfo p && p.CanWrite)
            {
                p.SetValue(target, value is string s ? Parse(s, p.PropertyType) : value);
                return;
            }
        }
        throw new ArgumentException($"{target.GetType().Name} has no field {member}");
    }

    /// <summary>set NAME Component.field VALUE</summary>
    public static void Set(string objectName, string componentAndField, string value)
    {
        // "Gate.needsKey" splits into "Gate" and "needsKey"; with no dot, parts[1] throws
        // IndexOutOfRangeException, which Program reports.
        var parts = componentAndField.Split('.', 2);
        var component = Find(objectName).GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new ArgumentException($"{objectName} has no {parts[0]}");
        Set(component, parts[1], value);
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        // A layer mask is given as its integer bits, e.g. 256 for layer 8 alone.
        if (type == typeof(LayerMask)) return (LayerMask)int.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(Vector3))
        {
            // Written "1.5,0,-2" with no spaces, since a command's words are split on spaces;
            // fewer than three numbers throws IndexOutOfRangeException.
            var xyz = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The object's pose, whether it is active, and each component's fields, as the Inspector's debug view.</summary>
    public static string Show(GameObject go)
    {
        var t = go.transform;
        var text = new StringBuilder($"{go.name} ({(go.activeInHierarchy ? "active" : "inactive")}) tag {go.tag} layer {go.layer} position {t.position} rotation {t.eulerAngles}\n");
        // Skips the first component, the Transform, whose pose the header line already shows.
        foreach (var c in go.GetComponents<Component>().Skip(1))
        {
            text.Append("  " + c.GetType().Name + ":");
            if (c is Behaviour b) text.Append(" enabled=" + b.enabled);
            for (var type = c.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(Members | BindingFlags.DeclaredOnly))
                    text.Append($" {f.Name.Replace("<", "").Replace(">k__BackingField", "")}={Format(f.GetValue(c))}");
            text.Append('\n');
        }
        return text.ToString();
    }

    /// <summary>
    /// string and IDictionary must come before IEnumerable, which both also match. A destroyed
    /// object tests false and shows as "Missing".
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "Missing",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        string s => "\"" + s + "\"",
        IDictionary d => "[" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Format(d[k]))) + "]",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };
}
