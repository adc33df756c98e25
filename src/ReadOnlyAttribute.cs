/*
 * Empty PropertyAttribute marker whose effect comes entirely from whichever property drawer
 * handles it.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
