/*
 * Callbacks for the cut-scene player: they play fall, rope and footstep sounds and handle the
 * knife pickup, adding it to the inventory and saving its state in Room1Setting. Every callback
 * returns at once after E1_R0_Gameplay.DisablePlayableCutScene sets isEnabled to false.
 */
using System.Linq;
using UnityEngine;

public class E1_R0_Player : MonoBehaviour {
    internal bool canSaveFalling;
    public GameObject knife;
    public GameObject player;

    Animator animator;
    public bool isEnabled = true;
    // Start is called before the first frame update
    void Start () {
        // The cached animator is read only by Update; Swing_Start and FootOnGround fetch the
        // Animator again themselves.
        animator = player.GetComponent<Animator> ();
    }

    /// <summary>
    /// Hides the tap icon and the knife by scaling them to zero, adds the knife's Item to the
    /// inventory, then marks E1_R1_Knife_IsPickup as changed and saves; First throws if that state
    /// is missing from the room setting.
    /// </summary>
    public void SwingPick_end () {
        if (!isEnabled) return;
        GameObject backGround = GameObject.Find ("TapIconContainer");
        backGround.transform.localScale = Vector3.zero;
        knife.transform.localScale = Vector3.zero;
        Item itemScript = knife.GetComponent<Item> ();
        GlobalProperties.Inventory.AddItem (itemScript);

        GlobalProperties.AudioManager.Play ("FX_Pickup", false);
        Room1Setting roomSetting = GameObject.Find ("Room1_Setting").GetComponent<Room1Setting> ();
        roomSetting.Setting.States.Where (c => c.Id == ((int) Room1Setting.State.E1_R1_Knife_IsPickup))
            .First ()
            .IsChanged = true;
        roomSetting.Save ();
    }

    public void fallingend () {
    }

    public void FallingCollide () {
        if (!isEnabled) return;
        GlobalProperties.AudioManager.Play ("FX_Fall", false);
    }

    // Update is called once per frame
    void Update () {
        if (!isEnabled) return;
        if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Swipe")) {

        }
    }

    public void Swing_Start () {
        if (!isEnabled) return;
        Animator playerAnimator = player.GetComponent<Animator> ();
        // The rope sound plays only when layer 0 is not in a transition.
        if (!playerAnimator.IsInTransition (0)) {
            GlobalProperties.AudioManager.Play ("FX_Rope", false);
        }
    }

    public void FootOnGround () {
        if (!isEnabled) return;
        Animator playerAnimator = player.GetComponent<Animator> ();
        // Same transition guard as Swing_Start, here for the footstep sound.
        if (!playerAnimator.IsInTransition (0)) {
            GlobalProperties.AudioManager.Play ("FX_Footstep", false);
        }
    }
}
