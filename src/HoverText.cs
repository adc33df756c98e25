/*
 * While the mouse is over this object, a label shows the hover message instead of its own text,
 * and the original text comes back when the mouse leaves.
 */
using UnityEngine;
using TMPro;

public class HoverText : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI infoText;
    GameObject textObj;
    [SerializeField, TextAreaAttribute(3,10)] string hoverMessage;
    string infoMessage;
    void Awake()
    {
        textObj = infoText.gameObject;
        // The label's text is captured once here, and OnMouseExit restores exactly this value.
        infoMessage = infoText.text;
    }

    public void OnMouseOver()
    {
        infoText.text = hoverMessage;
    }

    public void OnMouseExit()
    {
        infoText.text = infoMessage;
    }
}
