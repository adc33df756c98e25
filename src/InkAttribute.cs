/*
 * Field attribute that carries an opaque colour built from an HTML colour string, from 0–1 floats
 * or from 0–255 ints. Out-of-range channels are clamped, and an unparseable string falls back to
 * white.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class InkAttribute: PropertyAttribute
{
    public Color color;
    public InkAttribute(string colorCode)
    {
        // TryParseHtmlString accepts forms such as "#RRGGBB" as well as named colours; it reports
        // failure instead of throwing.
        if(ColorUtility.TryParseHtmlString(colorCode, out Color returnColor))
        {
            this.color = returnColor;
        }
        else
        {
            color = Color.white;
        }
    }

    public InkAttribute(float red, float green, float blue)
    {        
        red = ValidateColorCode(red);
        green = ValidateColorCode(green);
        blue = ValidateColorCode(blue);

        color = new Color(red, green, blue, 1f);
    }

    private float ValidateColorCode(float i)
    {
        if(i > 1)
        {
            i = 1f;
        }
        else if ( i < 0 )
        {
            i = 0f;
        }

        return i;
    }

    public InkAttribute(int red, int green, int blue)
    {
        float r = ValidateInt(red);
        float g = ValidateInt(green);
        float b = ValidateInt(blue);

        color = new Color(r,g,b, 1f);
    }

    private float ValidateInt(int i)
    {
        if(i > 255)
        {
            i = 255;
        }
        else if (i < 0)
        {
            i = 0;
        }

        // Dividing by 255 maps the clamped int into 0..1; for example, 128 gives about 0.502.
        float a = i / 255f;

        return ValidateColorCode(a);
    }
}
