using UnityEditor;
using UnityEngine;

/// <summary>
/// Draws a Seperator's line in its color and height, with its spacing above and below.
/// </summary>
[CustomPropertyDrawer(typeof(SeperatorAttribute))]
public class SeperatorDrawer : DecoratorDrawer
{
    SeperatorAttribute seperator => (SeperatorAttribute)attribute;

    public override float GetHeight()
    {
        return seperator.height + seperator.spacing * 2;
    }

    public override void OnGUI(Rect position)
    {
        Rect line = new Rect(position.x, position.y + seperator.spacing, position.width, seperator.height);
        EditorGUI.DrawRect(line, seperator.color);
    }
}
