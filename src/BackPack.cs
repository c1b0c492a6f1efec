/*
 * Runs the backpack pickup in the first room. Each frame until the backpack is picked up, it
 * checks the agent against a stop line beside the backpack, halts the agent there, and plays a
 * two-line subtitle once. Clicks change the isSaid flag that gates that subtitle. When the Pickup
 * component reports a pickup, the player's backpack, the inventory button and the using slot are
 * shown. Handlers are attached to Pickup and the global click detector in Start and detached in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BackPack : MonoBehaviour
{
    /// <summary>
    /// Set by BackPack_IsDone; once true, Update returns at once and the stop check is no longer
    /// applied.
    /// </summary>
    bool backPackPickedup = false;
    /// <summary>
    /// Offset from this object's position to where the agent is held; OnDrawGizmos draws it as a
    /// yellow marker.
    /// </summary>
    public Vector2 stopPosition;
    /// <summary>
    /// When true, the stop check still halts the agent but skips the subtitle.
    /// </summary>
    bool isSaid = false;
    /// <summary>
    /// When false, pickup, clicks on this object and Update all return early. The click-detector
    /// handler does not check it.
    /// </summary>
    public bool isEnabled = true;

    void Start()
    {
        GetComponent<Pickup>().OnPickedUp += BackPack_IsDone;
        backPackPickedup = false;
        // The global click detector reports every click, not only clicks on this object, so the
        // handler filters for this object itself.
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;

    }

    /// <summary>
    /// Sets isSaid to true when this object is among the clicked items. Otherwise it resets isSaid
    /// to false, so the next time the agent reaches the stop line the subtitle plays again.
    /// </summary>
    private void ClickDetector_GameObjectClicked(System.Collections.Generic.List<ClickData> clickData, UnityEngine.Vector2 worldClickPosition)
    {
        // Matches on instance ID against this GameObject. FirstOrDefault gives null when nothing
        // matches.
        var clickedItem = clickData.Where(c => c.itemObject.GetInstanceID() == this.gameObject.GetInstanceID()).FirstOrDefault();
        isSaid = clickedItem != null;
    }

    private void BackPack_AnimationStarted()
    {
        
    }

    void OnDestroy()
    {
        // Teardown order between objects is not controlled, so any exception while unsubscribing
        // is swallowed.
        try
        {
            GetComponent<Pickup>().OnPickedUp -= BackPack_IsDone;
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
        } catch { }
    }

    void BackPack_IsDone()
    {
        if (!isEnabled)
            return;

        backPackPickedup = true;
        // Pickup is confirmed, so the backpack is shown on the player and the inventory UI becomes
        // visible.
        GlobalProperties.Agent.GetComponent<Player>().ShowBackPack(true);
        GlobalProperties.InventoryButton.Show();
        GlobalProperties.UsingSlot.Show();

    }

    void OnMouseDown()
    {
        if (!isEnabled)
            return;
        isSaid = true;

        // Pickup is only allowed while the room's cut-scene state is 1. The room object is looked
        // up by name on every click.
        if (GameObject.Find("Room1_Setting").GetComponent<Room1Setting>().cutScenestate == 1)
            GlobalProperties.AllowPickup = true;
    }

    void Update()
    {
        if (!isEnabled)
            return;

        if (backPackPickedup)
        {
            return;
        }

        var moveTo = GlobalProperties.Agent.transform.position;
        // Predicts the agent's next position one walk step toward the backpack. For example, with
        // the backpack at x=10 and stopPosition.x=-2 the line is at 8. If the agent is at 8.1 and
        // the step is 0.2, moveTo.x is 7.9, which is below 8, so the agent is stopped and placed
        // at x=8.
        moveTo = Vector2.MoveTowards(moveTo, transform.position, Time.deltaTime * GlobalProperties.Agent.walkSpeed);
        if (moveTo.x < transform.position.x + stopPosition.x)
        {
            GlobalProperties.Agent.Stop();
            // Snaps the agent onto the stop point and keeps its own z.
            GlobalProperties.Agent.transform.position = new Vector3(transform.position.x + stopPosition.x, transform.position.y + stopPosition.y, GlobalProperties.Agent.transform.position.z);
            if (!isSaid)
            {
                isSaid = true;
                GameController.Dialog dialog1 = new GameController.Dialog()
                {
                    Index = 0,
                    FaText = ArabicFixerTool.FixLine("بهتره اين کيف رو بردارم!"),
                    EnText = "It's better to take this bag with me!",
                    Time = 2,
                    characterSerial = "EL"
                };

                GameController.Dialog dialog2 = new GameController.Dialog()
                {
                    Index = 0,
                    FaText = ArabicFixerTool.FixLine("اگه وسيله بدرد بخوری پيدا شد مي تونم توش نگهدارم!"),
                    EnText = "If I find a useful thing I can carry it in this bag.",
                    Time = 4,
                    characterSerial = "EL"
                };

                // Both lines use Index 0; they are passed in the order they should be shown.
                GlobalProperties.GameController.ShowSubTitle(true, dialog1, dialog2);
            }
        }
    }

    void OnDrawGizmos()
    {

        Gizmos.color = Color.yellow;

        Vector3 finalPosition = transform.position;
        finalPosition.y += stopPosition.y;
        finalPosition.x += stopPosition.x;
        Gizmos.DrawWireSphere(finalPosition, 0.2f);

        // Draws a vertical guide from 5 units above the stop point to 0.5 units below it, and a
        // horizontal guide 5 units to each side.
        Gizmos.DrawLine(new Vector3(finalPosition.x, finalPosition.y + 5, 0), new Vector3(finalPosition.x, finalPosition.y - .5f));
        Gizmos.DrawLine(new Vector3(finalPosition.x - 5, finalPosition.y), new Vector3(finalPosition.x + 5, finalPosition.y));
    }
}
