using UnityEditor;
using UnityEngine;

/// <summary>
/// Draws a ColoredHeader's title above its field, in the attribute's color and font size.
/// </summary>
[CustomPropertyDrawer(typeof(ColoredHeaderAttribute))]
public class ColoredHeaderDrawer : DecoratorDrawer
{
    ColoredHeaderAttribute header => (ColoredHeaderAttribute)attribute;

    public override float GetHeight()
    {
        return header.fontSize + EditorGUIUtility.standardVerticalSpacing * 2;
    }

    public override void OnGUI(Rect position)
    {
        GUIStyle style = new GUIStyle(EditorStyles.boldLabel);
        style.fontSize = header.fontSize;
        style.normal.textColor = header.color;
        EditorGUI.LabelField(position, header.titel, style);
    }
}
