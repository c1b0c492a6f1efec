/*
 * Replaces the sibling GUIText's text once, at Start, with the Inspector text shaped by
 * ArabicFixer.
 */
using UnityEngine;
using ArabicSupport;

public class FixGUITextCS : MonoBehaviour
{
    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    void Start()
    {
        gameObject.GetComponent<GUIText>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    void Update()
    {

    }
}
