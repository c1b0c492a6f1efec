/*
 * Runs the room's playable cut scene. EnablePlayableCutScene gives the agent the cut-scene
 * animator controller, hides the backpack, inventory and rope, and subscribes to the click
 * detector's swipe and click events, which set the player Animator's Speed parameter. Update
 * watches that Animator: while the Fall state plays it restores the rope and glides the player
 * toward fallPosition, and once a state tagged SwitchToGameplay is reached it calls
 * DisablePlayableCutScene. That method records IsHappen in Room1Setting, saves, restores the
 * gameplay controller, removes the subscriptions and deactivates this GameObject.
 * Room1Setting.Apply picks which entry point runs from the saved IsHappen flag.
 */
using System.Linq;
using UnityEngine;

public class E1_R0_Gameplay : MonoBehaviour {
    public GameObject player;
    public GameObject rope;
    /// <summary>
    /// Rope scale captured in EnablePlayableCutScene before the rope is shrunk to zero, so Update
    /// can put it back when the fall starts.
    /// </summary>
    Vector3 ropeScale;
    public Vector2 fallPosition;
    public RuntimeAnimatorController cutSceneController;
    public RuntimeAnimatorController gamePlayController;
    Animator animator;
    /// <summary>
    /// Player position captured after EnablePlayableCutScene moves the player; only OnDrawGizmos
    /// reads it.
    /// </summary>
    Vector2 playerPosition;

    /// <summary>
    /// Lerp rate used in Update; see the worked example there.
    /// </summary>
    public float fallSpeed = 2f;

    /// <summary>
    /// Gates Update and every swipe and click handler; while false they return at once.
    /// </summary>
    public bool isEnabled = true;

    /// <summary>
    /// Ends the cut scene and returns control to normal play; reached from Update on the
    /// SwitchToGameplay tag, or from Room1Setting.Apply when IsHappen is already set.
    /// </summary>
    public void DisablePlayableCutScene () {
        Room1Setting roomSetting = GameObject.Find ("Room1_Setting").GetComponent<Room1Setting> ();
        if (roomSetting.Setting.States.Where (c => c.Id == ((int) Room1Setting.State.IsHappen)).First () != null) {
            // Only the first time IsHappen flips does it consider a full SaveGame; later calls go
            // straight to the room save below.
            if (!roomSetting.Setting.States.Where (c => c.Id == ((int) Room1Setting.State.IsHappen)).First ().IsChanged) {
                roomSetting.Setting.States.Where (c => c.Id == ((int) Room1Setting.State.IsHappen)).First ().IsChanged = true;
                try {
                    // The "*" room setting holds the master states; the game is saved only while
                    // its cut-scene-finished flag is still unset. Any exception from this lookup,
                    // such as no matching state, is swallowed and the game save is skipped.
                    if (!GlobalProperties.GameController.FindRoomSetting ("*").
                        States.
                        Where (c => c.Id == ((int) MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished)).
                        First ().IsChanged) {
                        GlobalProperties.GameController.SaveGame ();
                    }
                } catch { }
            }
        }
        roomSetting.Setting.States.Where (c => c.Id == ((int) Room1Setting.State.IsHappen)).First ().IsChanged = true;
        // Persists the room's states with IsHappen true, so a reload takes the
        // DisablePlayableCutScene branch in Apply.
        GlobalProperties.GameController.SaveRoomSetting (roomSetting.Setting);
        GlobalProperties.Agent.GetComponent<Animator> ().runtimeAnimatorController = gamePlayController;
        GlobalProperties.Agent.isEnabled = true;
        try {
            // The catch covers a ClickDetector that is null; removing a handler that was never
            // added has no effect.
            GlobalProperties.ClickDetector.SwipeLeftWithoutLockPermission -= ClickDetector_SwipeLeftWithoutLockPermission;
            GlobalProperties.ClickDetector.SwipeRightWithoutLockPermission -= ClickDetector_SwipeRightWithoutLockPermission;
            GlobalProperties.ClickDetector.SwipeEnd -= ClickDetector_SwipeEnd;
            GlobalProperties.ClickDetector.ClickEndWithoutLockPermission -= ClickDetector_ClickEndWithoutLockPermission;
        } catch { }
        // Turns off E1_R0_Player's sound and pickup callbacks.
        player.GetComponent<E1_R0_Player> ().isEnabled = false;
        // Deactivating this GameObject stops Update, so the SwitchToGameplay branch cannot call
        // this method again on the next frame.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Precondition for Update and the handlers: animator is assigned only here, so they must not
    /// run before this method.
    /// </summary>
    public void EnablePlayableCutScene () {
        GlobalProperties.Agent.GetComponent<Animator> ().runtimeAnimatorController = cutSceneController;
        GlobalProperties.Agent.GetComponent<Player> ().ShowBackPack(false);
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.gameObject.GetComponent<UsingSlot>().Hide();
        // Fixed start point; Room1Setting uses the same x and y as the default entry position on a
        // first visit.
        player.transform.position = new Vector3 (7.05f, -1.3f, 0f);

        animator = player.GetComponent<Animator> ();
        playerPosition = player.transform.position;

        ropeScale = rope.transform.localScale;
        rope.transform.localScale = Vector3.zero;

        // Agent input stays off until Update or DisablePlayableCutScene turns it back on.
        GlobalProperties.Agent.isEnabled = false;
        GlobalProperties.ClickDetector.SwipeLeftWithoutLockPermission += ClickDetector_SwipeLeftWithoutLockPermission;
        GlobalProperties.ClickDetector.SwipeRightWithoutLockPermission += ClickDetector_SwipeRightWithoutLockPermission;
        GlobalProperties.ClickDetector.SwipeEnd += ClickDetector_SwipeEnd;
        GlobalProperties.ClickDetector.ClickEndWithoutLockPermission += ClickDetector_ClickEndWithoutLockPermission;
    }

    // Start is called before the first frame update
    void Start () {
    }

    /// <summary>
    /// Ending a swipe stops the walk animation by zeroing Speed.
    /// </summary>
    private void ClickDetector_SwipeEnd () {
        if (!isEnabled) return;
        animator.SetFloat ("Speed", 0f);
    }

    /// <summary>
    /// Removes the subscriptions if the object is destroyed mid-cut-scene; the catch covers a
    /// ClickDetector that is already null.
    /// </summary>
    void OnDestroy () {
        try {
            GlobalProperties.ClickDetector.SwipeLeftWithoutLockPermission -= ClickDetector_SwipeLeftWithoutLockPermission;
            GlobalProperties.ClickDetector.SwipeRightWithoutLockPermission -= ClickDetector_SwipeRightWithoutLockPermission;
            GlobalProperties.ClickDetector.SwipeEnd -= ClickDetector_SwipeEnd;
            GlobalProperties.ClickDetector.ClickEndWithoutLockPermission -= ClickDetector_ClickEndWithoutLockPermission;
        } catch { }
    }
    private void ClickDetector_ClickEndWithoutLockPermission (Vector2 position) {
        if (!isEnabled) return;
        animator.SetFloat ("Speed", 0f);
    }

    /// <summary>
    /// Left and right swipes set the same Speed of 1; the direction is not passed to the Animator
    /// here.
    /// </summary>
    private void ClickDetector_SwipeLeftWithoutLockPermission () {
        if (!isEnabled) return;
        animator.SetFloat ("Speed", 1f);
    }

    private void ClickDetector_SwipeRightWithoutLockPermission () {
        if (!isEnabled) return;
        animator.SetFloat ("Speed", 1f);
    }

    // Update is called once per frame
    void Update () {
        if (!isEnabled) return;
        // Acts only once Fall is the settled state on layer 0, not while blending into it.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName ("Fall") && !animator.IsInTransition (0)) {
            rope.transform.localScale = ropeScale;
            GlobalProperties.Agent.GetComponent<Spine.Unity.SkeletonAnimator> ().SetSlotState ("Rope", false);
            // Each frame moves the player a fraction Time.deltaTime * fallSpeed of the remaining
            // distance, easing in rather than moving at constant speed: with fallSpeed 2 and a
            // 0.02 s frame, t is 0.04, so a 1-unit gap shrinks to 0.96. Here fallPosition is used
            // as a world position.
            player.transform.position = Vector2.Lerp (player.transform.position, fallPosition, Time.deltaTime * fallSpeed);
        }
        // Any Animator state tagged SwitchToGameplay ends the cut scene once the transition into
        // it has finished.
        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("SwitchToGameplay") && !animator.IsInTransition(0)) {
            GlobalProperties.Agent.isEnabled=true;
            // cutScenestate 1 matches what Room1Setting.Apply sets when IsHappen is already true.
            GameObject.Find ("Room1_Setting").GetComponent<Room1Setting> ().cutScenestate = 1;
            DisablePlayableCutScene();
        }
    }

    private void OnDrawGizmos () {
        Gizmos.color = Color.red;
        Vector3 fallPosition = this.playerPosition;
        fallPosition.y += this.fallPosition.y;
        fallPosition.x += this.fallPosition.x;
        Gizmos.DrawWireSphere (fallPosition, 0.2f);
        Gizmos.DrawLine (new Vector3 (fallPosition.x, fallPosition.y + 5f, 0f), new Vector3 (fallPosition.x, fallPosition.y - 0.5f));
        Gizmos.DrawLine (new Vector3 (fallPosition.x - 5f, fallPosition.y, 0f), new Vector3 (fallPosition.x + 5f, fallPosition.y));
    }
}
