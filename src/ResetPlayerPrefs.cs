/*
 * Deletes every saved PlayerPrefs key and value.
 */
using UnityEngine;


public class ResetPlayerPrefs : MonoBehaviour
{
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
    }
}
