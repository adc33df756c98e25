using UnityEditor;
using UnityEngine;

/// <summary>
/// Shows the field while the named enum field holds ConditionalValue; HideWith flips this, so the
/// field is hidden on that value and shown otherwise.
/// </summary>
[CustomPropertyDrawer(typeof(EnumHideAttribute))]
public class EnumHideDrawer : PropertyDrawer
{
    bool IsShown(SerializedProperty property)
    {
        EnumHideAttribute hide = (EnumHideAttribute)attribute;
        SerializedProperty source = property.serializedObject.FindProperty(hide.ConditionalSourceField);
        if (source == null)
            return true;
        bool matches = source.intValue == hide.ConditionalValue;
        return hide.HideWith ? !matches : matches;
    }

    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        if (IsShown(property))
            EditorGUI.PropertyField(position, property, label, true);
    }

    public override float GetPropertyHeight(SerializedProperty property, GUIContent label)
    {
        return IsShown(property) ? EditorGUI.GetPropertyHeight(property, label, true) : -EditorGUIUtility.standardVerticalSpacing;
    }
}
