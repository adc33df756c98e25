/*
 * Draws the field through the default property field while GUI.color holds the attribute's color,
 * so the field and any children are tinted.
 */
using UnityEditor;
using UnityEngine;

/// <summary>
/// Draws the field tinted in the Ink attribute's color.
/// </summary>
[CustomPropertyDrawer(typeof(InkAttribute))]
public class InkDrawer : PropertyDrawer
{
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        Color before = GUI.color;
        GUI.color = ((InkAttribute)attribute).color;
        EditorGUI.PropertyField(position, property, label, true);
        // Restoring the earlier tint keeps later Inspector controls untinted.
        GUI.color = before;
    }

    public override float GetPropertyHeight(SerializedProperty property, GUIContent label)
    {
        return EditorGUI.GetPropertyHeight(property, label, true);
    }
}
