using UnityEngine;

/// <summary>
/// Inspector header with a title, font size and color; drawn by a separate drawer.
/// </summary>
public class ColoredHeaderAttribute : PropertyAttribute
{
    public string titel = "";
    public int fontSize = 12;
    public Color color = Color.white;

    //Hex Codes for propertys like this [ColoredHeader("Stats", "3F3F3F", 20)]
    public ColoredHeaderAttribute(string titel, string colorCode, int fontSize = 12)
    {
        this.titel = titel;
        this.fontSize = fontSize;
        // Unparseable codes keep the white default. Names such as "yellow" also parse, and hex
        // codes may leave out the leading #.
        if (ColorUtility.TryParseHtmlString(colorCode, out Color parsedColor) || ColorUtility.TryParseHtmlString("#" + colorCode, out parsedColor))
        {
            this.color = parsedColor;
        }
    }

    //RGB for propertys like this [ColoredHeader("Stats", 0.5f, 0.5f, 1f, 20)]
    public ColoredHeaderAttribute(string titel, float red, float green, float blue, int fontSize = 12)
    {
        this.titel = titel;
        this.fontSize = fontSize;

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

    //RGB for propertys like this [ColoredHeader("Stats", 130, 130, 255, 20)]
    public ColoredHeaderAttribute(string titel, int red, int green, int blue, int fontSize = 12)
    {
        this.titel = titel;
        this.fontSize = fontSize;

        float _red = ValidateInt(red);
        float _green = ValidateInt(green);
        float _blue = ValidateInt(blue);

        Color parsedColor = new Color(_red, _green, _blue, 1);
        color = parsedColor;
    }
    /// <summary>
    /// Maps 0–255 to 0..1 after clamping, e.g. 130 → about 0.51.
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
        return ValidateColorCode(newValue);
    }
}
