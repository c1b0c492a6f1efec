/*
 * Replaces the sibling TextMesh's text once, at Start, with the Inspector text shaped by
 * ArabicFixer.
 */
using UnityEngine;
using ArabicSupport;

public class Fix3dTextCS : MonoBehaviour
{
    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    void Start()
    {
        gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    void Update()
    {

    }
}
