using UnityEngine;

/// <summary>
/// Inspector divider line with height and spacing around it, in pixels for the drawer.
/// </summary>
public class SeperatorAttribute : PropertyAttribute
{
    public float height;
    public float spacing;
    public Color color = Color.white;

    public SeperatorAttribute(float h = 1, float s = 5)
    {
        height = h;
        spacing = s;
    }

    //Hex Codes for propertys like this [Seperator("3F3F3F", 20)]
    public SeperatorAttribute(string colorCode, float h = 1, float s = 5)
    {
        height = h;
        spacing = s;
        // Falls back to white if the code does not parse; hex codes may leave out the leading #.
        if (ColorUtility.TryParseHtmlString(colorCode, out Color parsedColor) || ColorUtility.TryParseHtmlString("#" + colorCode, out parsedColor))
        {
            this.color = parsedColor;
        }
    }

    //RGB for propertys like this [Seperator(0.5f, 0.5f, 1f, 20)]
    public SeperatorAttribute(float red, float green, float blue, float h = 1, float s = 5)
    {
        height = h;
        spacing = s;

        red = ValidateColorCode(red);
        green = ValidateColorCode(green);
        blue = ValidateColorCode(blue);

        Color parsedColor = new Color(red, green, blue, 1);
        color = parsedColor;
    }
    /// <summary>
    /// Clamps one channel to 0..1.
    /// </summary>
    float ValidateColorCode(float i)
    {
        if (i > 1)
        {
            i = 1;
        }
        else if (i < 0)
        {
            i = 0;
        }
        return i;
    }

    //RGB for propertys like this [Seperator(130, 130, 255, 20)]
    public SeperatorAttribute(int red, int green, int blue, float h = 1, float s = 5)
    {
        height = h;
        spacing = s;

        float _red = ValidateInt(red);
        float _green = ValidateInt(green);
        float _blue = ValidateInt(blue);

        Color parsedColor = new Color(_red, _green, _blue, 1);
        color = parsedColor;
    }
    /// <summary>
    /// Maps 0–255 to 0..1 after clamping; logs each channel to the console while doing so.
    /// </summary>
    float ValidateInt(int i)
    {
        if (i > 255)
        {
            i = 255;
        }
        else if (i < 0)
        {
            i = 0;
        }
        float newValue = i / 255f;
        Debug.Log(newValue);
        return ValidateColorCode(newValue);
    }
}
