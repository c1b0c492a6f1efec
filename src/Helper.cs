/*
 * Refreshes the current puzzle hint before showing the helper.
 */
using UnityEngine;


public class Helper : MonoBehaviour
{
    public void ShowHelp()
    {
        GameGlobalProperties.UpdateHelp();
        GameGlobalProperties.PuzzleHelper.Show();
    }
}
