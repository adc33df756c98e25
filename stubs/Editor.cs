// Stand-in for the Unity editor members the game's Inspector drawers call (UnityEditor, and the
// immediate-mode GUI types of UnityEngine), recording what is drawn, with a small Inspector that
// lays a component's serialized fields out through their drawers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        /// <summary>
        /// A new style here has size 12, where a new Unity GUIStyle starts at 0, meaning the font's
        /// own size.
        /// </summary>
        public int fontSize = 12;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// Only the font size and text color are copied, where Unity's copy constructor copies
        /// every setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; normal.textColor = other.normal.textColor; }
    }

    /// <summary>The tint and enabled state that the next controls are drawn with.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomPropertyDrawer : Attribute
    {
        public readonly Type type;
        public CustomPropertyDrawer(Type type) { this.type = type; }
    }

    public abstract class DecoratorDrawer
    {
        public PropertyAttribute attribute { get; internal set; }
        public virtual float GetHeight() => EditorGUIUtility.singleLineHeight;
        public virtual void OnGUI(Rect position) { }
    }

    public abstract class PropertyDrawer
    {
        public PropertyAttribute attribute { get; internal set; }
        public virtual float GetPropertyHeight(SerializedProperty property, GUIContent label) => EditorGUI.GetPropertyHeight(property, label, true);
        public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label) => EditorGUI.PropertyField(position, property, label, true);
    }

    /// <summary>The serialized fields of one object, in declaration order.</summary>
    public class SerializedObject
    {
        public Object targetObject { get; }
        internal readonly List<SerializedProperty> properties = new List<SerializedProperty>();

        public SerializedObject(Object target)
        {
            targetObject = target;
            var types = new List<Type>();
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) types.Insert(0, t);
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Engine.IsSerialized(f)) properties.Add(new SerializedProperty(this, f));
        }

        /// <summary>
        /// Only a top-level field name matches here; Unity also takes dotted paths into nested
        /// fields.
        /// </summary>
        public SerializedProperty FindProperty(string propertyPath) => properties.FirstOrDefault(p => p.name == propertyPath);
    }

    public class SerializedProperty
    {
        internal readonly FieldInfo info;
        public SerializedObject serializedObject { get; }
        internal SerializedProperty(SerializedObject owner, FieldInfo info) { serializedObject = owner; this.info = info; }

        public string name => info.Name;
        object value => info.GetValue(serializedObject.targetObject);
        public bool boolValue => value is bool b && b;
        /// <summary>An enum gives its number.</summary>
        public int intValue => Convert.ToInt32(value, CultureInfo.InvariantCulture);

        internal string Shown()
        {
            object v = value;
            switch (v)
            {
                case null: return "None";
                case Object o: return o ? o.name : "None";
                case float f: return f.ToString("0.##", CultureInfo.InvariantCulture);
                case System.Collections.ICollection c: return $"{c.Count} entries";
                default: return v.ToString();
            }
        }
    }

    public static class EditorGUIUtility
    {
        public const float singleLineHeight = 18f;
        public const float standardVerticalSpacing = 2f;
    }

    public static class EditorStyles
    {
        /// <summary>
        /// Each read gives a new plain style, white and size 12, rather than the editor skin's bold
        /// label style.
        /// </summary>
        public static GUIStyle boldLabel => new GUIStyle();
    }

    /// <summary>Each call records what it draws, with the tint and enabled state in force.</summary>
    public static class EditorGUI
    {
        static string State() => (GUI.enabled ? "" : " (disabled)") + (GUI.color != Color.white ? $" tint {GUI.color}" : "");

        /// <summary>
        /// Nothing is drawn and the value cannot be edited here; the call only records a line with
        /// the field's shown value and state.
        /// </summary>
        public static void PropertyField(Rect position, SerializedProperty property, GUIContent label, bool includeChildren) =>
            Inspector.Record($"field {label.text} = {property.Shown()}{State()}");

        /// <summary>
        /// Every field is one line tall here, whatever its type or children, where Unity measures
        /// arrays, expanded children and multi-line fields.
        /// </summary>
        public static float GetPropertyHeight(SerializedProperty property, GUIContent label, bool includeChildren) => EditorGUIUtility.singleLineHeight;

        public static void LabelField(Rect position, string label, GUIStyle style) =>
            Inspector.Record($"label '{label}' {style.normal.textColor} size {style.fontSize}");

        public static void DrawRect(Rect rect, Color color) =>
            Inspector.Record($"line {color} height {rect.height.ToString(CultureInfo.InvariantCulture)}");
    }

    /// <summary>Lays an object's serialized fields out as the editor does: decorators first, then the field through its drawer.</summary>
    public static class Inspector
    {
        static List<string> lines;
        const float width = 300;

        internal static void Record(string line) => lines?.Add(line);

        static readonly Dictionary<Type, Type> drawers = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
            .SelectMany(t => t.GetCustomAttributes<CustomPropertyDrawer>().Select(c => (c.type, drawer: t)))
            .ToDictionary(p => p.type, p => p.drawer);

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        public static List<string> Draw(Object target)
        {
            lines = new List<string>();
            GUI.color = Color.white;
            GUI.enabled = true;
            float y = 0;
            foreach (SerializedProperty property in new SerializedObject(target).properties)
            {
                PropertyDrawer fieldDrawer = null;
                foreach (PropertyAttribute a in property.info.GetCustomAttributes<PropertyAttribute>())
                {
                    if (a is HeaderAttribute header)
                    {
                        EditorGUI.LabelField(new Rect(0, y, width, EditorGUIUtility.singleLineHeight), header.header, EditorStyles.boldLabel);
                        y += EditorGUIUtility.singleLineHeight;
                    }
                    if (!drawers.TryGetValue(a.GetType(), out Type type)) continue;
                    object drawer = Activator.CreateInstance(type);
                    if (drawer is DecoratorDrawer decorator)
                    {
                        decorator.attribute = a;
                        float h = decorator.GetHeight();
                        decorator.OnGUI(new Rect(0, y, width, h));
                        y += h;
                    }
                    else if (fieldDrawer == null && drawer is PropertyDrawer pd)
                    {
                        pd.attribute = a;
                        fieldDrawer = pd;
                    }
                }
                var label = new GUIContent(property.name);
                float height = fieldDrawer?.GetPropertyHeight(property, label) ?? EditorGUI.GetPropertyHeight(property, label, true);
                if (fieldDrawer != null) fieldDrawer.OnGUI(new Rect(0, y, width, height), property, label);
                else EditorGUI.PropertyField(new Rect(0, y, width, height), property, label, true);
                y += height + EditorGUIUtility.standardVerticalSpacing;
            }
            List<string> drawn = lines;
            lines = null;
            return drawn;
        }
    }
}
