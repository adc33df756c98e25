/*
 * Holds values for a property drawer: the name of a source field, an integer value to compare
 * against, and a HideWith flag that defaults to false. BlackBoard passes
 * (int)BlackBoardType.Enemy_NoSpawnPoints as the value.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class EnumHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField = "";
    public int ConditionalValue;
    public bool HideWith;

    public EnumHideAttribute(string conditionalSourceField, int conditionalValue, bool hideWith = false)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.ConditionalValue = conditionalValue;
        this.HideWith = hideWith;
    }
}
