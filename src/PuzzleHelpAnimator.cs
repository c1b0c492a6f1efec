/*
 * Shows the current puzzle hint as a subtitle and flips the helper sprite horizontally to face the
 * agent.
 */
using System;
using UnityEngine;

public class PuzzleHelpAnimator : MonoBehaviour
{
    public void ShowHelp()
    {
        // Refreshes the hint fields so the subtitle uses the current puzzle's text.
        GameGlobalProperties.UpdateHelp();
        GameController.Dialog dialog = new GameController.Dialog
        {
            characterSerial = "ELG",
            EnText = GameGlobalProperties.currentPuzzleHint_EN,
            FaText = GameGlobalProperties.currentPuzzleHint_FA,
            Index = 0,
            Time = 5
        };
        GlobalProperties.GameController.ShowSubTitle(true, dialog);
    }

    private void Update()
    {
        // The existing x magnitude is kept; only its sign changes.
        var scale = gameObject.transform.localScale;
        if (GlobalProperties.Agent == null)
            return;

        if (GlobalProperties.Agent.transform.position.x > gameObject.transform.position.x)
        {
            // Agent to the right gives a positive x scale; agent to the left gives a negative one.
            // When the x positions are equal, the scale is left alone.
            scale.x = Mathf.Abs(scale.x);
            gameObject.transform.localScale = scale;
        }
        else if (GlobalProperties.Agent.transform.position.x < gameObject.transform.position.x)
        {
            scale.x = -Mathf.Abs(scale.x);
            gameObject.transform.localScale = scale;
        }
    }
}
