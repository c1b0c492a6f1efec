/*
 * Controls the player's Spine skeleton and end-of-game flow. Start subscribes to the using slot's
 * UsingItem and ItemCleared events, and OnDestroy unsubscribes; the handlers and Update swap the
 * left-hand attachment between the UV light and the plain hand. GameOver locks input and shows a
 * four-second subtitle, then a coroutine stops the music and loads E1_GameOver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

public class Player : MonoBehaviour {
    /// <summary>
    /// Set true only when the black light is put into the using slot, and cleared when the slot
    /// empties.
    /// </summary>
    internal bool hasBlackLight = false;
    internal bool gameIsOver = false;

    public GameObject vanAnimated;

    public void ShowBackPack(bool state = true) {
        SkeletonAnimator skeletonAnimator = GetComponent<SkeletonAnimator>();
        skeletonAnimator.SetSlotState("BackPack", state);
        skeletonAnimator.SetSlotState("BackPackBandLeft", state);
        skeletonAnimator.SetSlotState("BackPackBandRight", state);
    }

    /// <summary>
    /// Swaps the attachment on the HandLeft slot; false puts back the attachment named HandLeft.
    /// Returns without effect when no SkeletonAnimator is present.
    /// </summary>
    public void ShowBlackLight(bool state = true) {
        var skeletonAnimator = GetComponent<SkeletonAnimator>();
        if (skeletonAnimator == null)
            return;

        if (state)
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "backhanduvlight");
        else {
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "HandLeft");
        }
    }

    public void ShowCrowBar(bool state = true) {
        var skeletonAnimator = GetComponent<SkeletonAnimator>();
        if (skeletonAnimator == null)
            return;

        if (state)
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "backhandcrowbar");
        else {
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "HandLeft");
        }
    }

    public void ShowKnife(bool state = true) {
        var skeletonAnimator = GetComponent<SkeletonAnimator>();
        if (skeletonAnimator == null)
            return;

        if (state)
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "Backhandknife");
        else {
            skeletonAnimator.skeleton.SetAttachment("HandLeft", "HandLeft");
        }
    }

    public void EmptyHand() {
        SkeletonAnimator skeletonAnimator = GetComponent<SkeletonAnimator>();
        if (skeletonAnimator == null)
            return;

        skeletonAnimator.skeleton.SetAttachment("HandLeft", "HandLeft");
    }

    // Use this for initialization
    void Start() {
        GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().UsingItem += UsingSlot_UsingItem;
        GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().ItemCleared += UsingSlot_ItemCleared;
    }

    private void UsingSlot_ItemCleared() {
        hasBlackLight = false;
        EmptyHand();
    }

    /// <summary>
    /// Only the black light serial changes the hand here; any serial not listed empties it.
    /// </summary>
    private void UsingSlot_UsingItem(ItemInstance item) {
        if (item.serial == "E1R8BlackLight") {
            hasBlackLight = true;
            ShowBlackLight();
        }
        else if (item.serial == "E1R1Crowbar") {
        }
        else if (item.serial == "E1R1Knife") {
        }
        else {
            EmptyHand();
        }
    }

    /// <summary>
    /// Any exception while unsubscribing is ignored, so destroying the player never throws from
    /// here.
    /// </summary>
    private void OnDestroy() {
        try {
            GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().UsingItem -= UsingSlot_UsingItem;
            GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().ItemCleared -= UsingSlot_ItemCleared;
        }
        catch {
        }
    }

    // Update is called once per frame
    void Update() {
        // Runs every frame from the slot's current item, so an attachment set through ShowCrowBar
        // or ShowKnife is replaced by the plain hand on the next frame unless the black light is
        // in use.
        if (GlobalProperties.UsingSlot.item == null) {
            EmptyHand();
        }
        else if (GlobalProperties.UsingSlot.item.serial == "E1R8BlackLight") {
            ShowBlackLight();
        }
        else {
            EmptyHand();
        }
    }

    /// <summary>
    /// Stops the agent and locks input before the subtitle, so the player cannot act during the
    /// final four seconds.
    /// </summary>
    public void GameOver() {
        GlobalProperties.Agent.Stop();
        GlobalProperties.GameController.isInputLocked = true;
        GameController.Dialog dialog = new GameController.Dialog {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("نه!!!!!"),
            EnText = "Nooooooo!!!",
            Time = 4,
            characterSerial = "EL"
        };

        GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dialog });
        gameIsOver = true;
        StartCoroutine(DoGameOver());
    }

    System.Collections.IEnumerator DoGameOver() {
        // Matches the subtitle's Time of 4 so the line is shown before the scene changes;
        // WaitForSeconds uses scaled time, so a paused game delays it.
        yield return new WaitForSeconds(4);
        GlobalProperties.AudioManager.Stop("Music_Background");
        GlobalProperties.AudioManager.Stop("Music_Full");
        UnityEngine.SceneManagement.SceneManager.LoadScene("E1_GameOver");
    }

    /// <summary>
    /// Triggers Drive only when a van has been assigned; without vanAnimated nothing happens.
    /// </summary>
    public void OnReachCarDoor() {
        if (vanAnimated != null)
            vanAnimated.GetComponent<Animator>().SetTrigger("Drive");
    }
}
