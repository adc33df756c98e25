using UnityEditor;
using UnityEngine;

/// <summary>
/// Shows the field while the named bool field is true. When it is false the field is hidden if
/// HideInInspector is set, and only disabled otherwise.
/// </summary>
[CustomPropertyDrawer(typeof(ConditionalHideAttribute))]
public class ConditionalHideDrawer : PropertyDrawer
{
    bool IsShown(SerializedProperty property)
    {
        ConditionalHideAttribute hide = (ConditionalHideAttribute)attribute;
        SerializedProperty source = property.serializedObject.FindProperty(hide.ConditionalSourceField);
        return source == null || source.boolValue;
    }

    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        bool shown = IsShown(property);
        if (!shown && ((ConditionalHideAttribute)attribute).HideInInspector)
            return;

        bool wasEnabled = GUI.enabled;
        GUI.enabled = shown;
        EditorGUI.PropertyField(position, property, label, true);
        GUI.enabled = wasEnabled;
    }

    public override float GetPropertyHeight(SerializedProperty property, GUIContent label)
    {
        if (!IsShown(property) && ((ConditionalHideAttribute)attribute).HideInInspector)
            return -EditorGUIUtility.standardVerticalSpacing;
        return EditorGUI.GetPropertyHeight(property, label, true);
    }
}
