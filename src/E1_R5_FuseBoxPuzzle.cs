/*
 * Runs the fuse box close-up puzzle. Show scales the overlay into view and reveals the toolbox
 * only when the inventory holds it, and SelectTool records the clicked tool by its object name.
 * ScrewAScrew removes the four door screws with the screwdriver and then opens the door, while
 * CutWire cuts wires with the pliers. Cutting wire 0 or 4 raises WireCut, and once both are cut a
 * subtitle plays; two seconds later Success fires, the gate opens and the acid drains. Cutting any
 * other wire raises Fail and fills the acid until GameOver. Most visibility is toggled by scaling
 * objects to zero or back.
 */
using System.Linq;
using UnityEngine;

public class E1_R5_FuseBoxPuzzle : MonoBehaviour
{
    /// <summary>
    /// When false, SelectTool, ScrewAScrew and CutWire return at once, but Show and Hide still
    /// work.
    /// </summary>
    public bool isEnabled = true;

    [Header("Fuse Box Items")]
    public GameObject fuseBoxPuzzle;
    public GameObject fuseBoxBackground;
    public GameObject fuseBoxDoor;
    public GameObject fuseBoxFrame;
    Vector3 fuseBoxDoorScale;

    public GameObject backButton;
    public GameObject[] doorScrews;
    public GameObject[] wires;
    public GameObject fuseBoxDoorInEnvironment;

    [Space]
    [Header("Toolbox")]
    public GameObject toolbox;

    public GameObject screwDriver;
    public GameObject screwDriverSelector;

    public GameObject plier;
    public GameObject plierSelector;

    [Space]
    public E1_R5_Gate gate;

    [Space]
    public UseItem corpseUseItem;

    [Space]
    public E1_R5_AcidTube tube;
    public GameObject acid;


    /// <summary>
    /// Scale that Show gives fuseBoxPuzzle; Hide sets it to zero.
    /// </summary>
    public Vector3 fuseBoxScale;

    /// <summary>
    /// Name of the last clicked tool object. CutWire acts only for "Pliers" and ScrewAScrew only
    /// for "ScrewDriver".
    /// </summary>
    string selectedTool = string.Empty;
    /// <summary>
    /// One flag per screw, indexed by name suffix: TL=0, TR=1, BR=2, BL=3. The door opens once all
    /// four are true.
    /// </summary>
    bool[] doorScrewsState = new bool[4];
    /// <summary>
    /// One flag per wire, in the order of wires[] and of CutWire's cases; indices 0 and 4 are the
    /// two that must be cut. SetWire also sets these when saved progress is restored.
    /// </summary>
    internal bool[] wiresState = new bool[6];
    bool hasToolbox = false;
    bool doorOpen = false;

    public delegate void SuccessHandler();
    public event SuccessHandler Success;

    /// <summary>
    /// Each On* raiser checks for subscribers first, because invoking an event with none attached
    /// throws a NullReferenceException.
    /// </summary>
    protected virtual void OnSuccess()
    {
        if (Success != null)
        {
            Success();
        }
    }

    public delegate void FailHandler();
    public event FailHandler Fail;

    protected virtual void OnFail()
    {
        if (Fail != null)
        {
            Fail();
        }
    }

    /// <summary>
    /// index defaults to -1; CutWire passes only 0 or 4 when raising it.
    /// </summary>
    public delegate void WireCutHandler(GameObject wire, int index = -1);
    public event WireCutHandler WireCut;

    protected virtual void OnWireCut(GameObject wire, int index)
    {
        if (WireCut != null)
        {
            WireCut(wire, index);
        }
    }

    public delegate void FuseBoxDoorOpenHandler();
    public event FuseBoxDoorOpenHandler FuseBoxDoorOpen;

    protected virtual void OnFuseBoxDoorOpen()
    {
        if (FuseBoxDoorOpen != null)
        {
            FuseBoxDoorOpen();
        }
    }


    private void Start()
    {
        fuseBoxDoorScale = fuseBoxDoor.transform.localScale;

        // When the shared countdown expires, the player's GameOver runs.
        GlobalProperties.ReverseTimer.Timeout += ReverseTimer_Timeout;
    }

    private void ReverseTimer_Timeout()
    {
        GlobalProperties.Agent.GetComponent<Player>().GameOver();
    }

    /// <summary>
    /// Restores an already opened box: hides the close-up door at once and opens the environment
    /// door, without the animation or sound that ScrewAScrew plays.
    /// </summary>
    public void OpenDoor()
    {
        fuseBoxDoor.transform.localScale = Vector3.zero;
        fuseBoxDoorInEnvironment.GetComponent<E1_R5_FuseBoxDoor>().Open();
    }

    public void CloseDoor()
    {
        // Shows the close-up door again at a fixed scale and closes the environment door.
        fuseBoxDoor.transform.localScale = new Vector3(0.34819f, 0.34819f, 0.34819f);
        fuseBoxDoorInEnvironment.GetComponent<E1_R5_FuseBoxDoor>().Close();
    }

    public void Show()
    {
        // Locks game input while the overlay is open; Hide unlocks it.
        GlobalProperties.GameController.isInputLocked = true;
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.Hide();

        // True when any inventory item has the toolbox serial; without it the toolbox is scaled to
        // zero.
        hasToolbox = GlobalProperties.Inventory.items.Where(c => c.serial == "E1R3ToolBox").Count() > 0;

        fuseBoxPuzzle.transform.localScale = fuseBoxScale;
        fuseBoxBackground.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        backButton.transform.localScale = new Vector3(1f, 1f, 1f);

        if (hasToolbox)
        {
            toolbox.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            toolbox.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Restores a wire from saved state with no sound or event. It records the flag, then finds the
    /// whole wire and its "_CUT" twin by name in the scene, showing one and hiding the other. If no
    /// twin exists, only the flag changes. wireIndex must lie in 0-5 to fit both wiresState and
    /// wires[].
    /// </summary>
    public void SetWire(int wireIndex, bool cut)
    {
        wiresState[wireIndex] = cut;

        string name = wires[wireIndex].name;
        string cutName = name + "_CUT";

        GameObject mainWire = GameObject.Find(name);
        GameObject cutMainWire = GameObject.Find(cutName);

        if (cutMainWire != null)
        {
            if (cut)
            {
                cutMainWire.transform.localScale = new Vector3(1f, 1f, 1f);
                mainWire.transform.localScale = Vector3.zero;
            }
            else
            {
                cutMainWire.transform.localScale = Vector3.zero;
                mainWire.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

    }

    /// <summary>
    /// Handles a click on a wire. The switch maps the object's name to its index, and a name
    /// outside the six cases leaves index at -1.
    /// </summary>
    public void CutWire(GameObject selected)
    {
        if (!isEnabled) return;

        int index = -1;

        if (selectedTool == "Pliers")
        {
            switch (selected.name)
            {
                case "Blue1":
                    wiresState[0] = true;
                    index = 0;
                    break;
                case "Yellow1":
                    wiresState[1] = true;
                    index = 1;
                    break;
                case "Green1":
                    wiresState[2] = true;
                    index = 2;
                    break;
                case "Green2":
                    wiresState[3] = true;
                    index = 3;
                    break;
                case "Yellow2":
                    wiresState[4] = true;
                    index = 4;
                    break;
                case "Blue2":
                    wiresState[5] = true;
                    index = 5;
                    break;
            }

            // The cut look is a separate object named after the wire plus "_CUT". The swap and the
            // sound happen only if that object is found, but the state logic below runs either
            // way.
            string cutName = selected.gameObject.name + "_CUT";

            GameObject cutMainWire = GameObject.Find(cutName);

            if (cutMainWire != null)
            {
                cutMainWire.transform.localScale = new Vector3(1f, 1f, 1f);
                selected.transform.localScale = Vector3.zero;

                GlobalProperties.AudioManager.Play("FX_CuttingWire");
            }

            // Only index 0 (Blue1) and 4 (Yellow2) count as correct. Any other index, -1 included,
            // hides the timer, raises Fail, disables the corpse item, starts the failure cut scene
            // and returns before the success check.
            if (index == 0 || index == 4)
            {
                OnWireCut(selected, index);
            }
            else
            {
                Debug.Log("Failed");
                GlobalProperties.ReverseTimer.GetComponent<GlobalAcidMachineTimer>().visible = false;
                OnFail();

                corpseUseItem.IsEnabled = false;

                ShowCutSceneForFailure();
                return;
            }

            // Completion works in either cutting order, and one flag may already have been set by
            // SetWire from saved progress. Example: wire 4 is restored as cut, the player cuts
            // Blue1, and both flags are true here.
            if (wiresState[0] && wiresState[4])
            {
                GameController.Dialog dial = new GameController.Dialog()
                {
                    Index = 0,
                    FaText = ArabicFixerTool.FixLine("دستگاه از کار افتاد!..."),
                    EnText = "The device is stopped working!",
                    Time = 2f,
                    characterSerial = "EL"
                };

                GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dial });

                // The two-second wait matches the subtitle's Time of 2.
                StartCoroutine(WaitFor(2f));
            }
        }
    }

    /// <summary>
    /// Runs after the subtitle. It raises Success before opening the gate, re-enables the corpse
    /// item, stops the countdown, hides its display and then starts the success cut scene.
    /// </summary>
    System.Collections.IEnumerator WaitFor(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        OnSuccess();

        gate.OpenGate();

        Debug.Log("Succeed");

        corpseUseItem.IsEnabled = true;

        GlobalProperties.ReverseTimer.StopTimer();
        GlobalProperties.GameController.transform.gameObject.GetComponentInChildren<GlobalAcidMachineTimer>().visible = false;

        GlobalProperties.GameController.isInputLocked = true;

        ShowCutSceneForSuccess();
    }

    void ShowCutSceneForSuccess()
    {
        Hide();
        StartCoroutine(SuccessCutScene());
    }

    /// <summary>
    /// Drains the acid in steps. Every 0.5 s its y scale drops by 0.05, clamped at
    /// tube.minimumSize, and a fresh coroutine starts the next step until the minimum is reached.
    /// Example: y 1.0 with minimum 0.5 takes 10 steps, about 5 s.
    /// </summary>
    System.Collections.IEnumerator SuccessCutScene()
    {
        yield return new WaitForSeconds(0.5f);

        var scale = acid.transform.localScale;
        scale.y -= 0.05f;

        if (scale.y <= tube.minimumSize)
        {
            scale.y = tube.minimumSize;
        }

        acid.transform.localScale = scale;

        if (scale.y <= tube.minimumSize)
        {
            yield break;
        }

        StartCoroutine(SuccessCutScene());
    }

    void ShowCutSceneForFailure()
    {
        Hide();
        StartCoroutine(FailureCutScene());
    }


    /// <summary>
    /// Fills the acid in steps of 0.5 every 0.5 s, clamped at tube.maximumSize; reaching it calls
    /// GameOver. Example: y 0.5 with maximum 2.0 takes 3 steps, about 1.5 s. The first lines
    /// re-lock the input that Hide just unlocked and stop the countdown before the first step.
    /// </summary>
    System.Collections.IEnumerator FailureCutScene()
    {
        GlobalProperties.GameController.isInputLocked = true;
        GlobalProperties.ReverseTimer.StopTimer();

        yield return new WaitForSeconds(0.5f);

        Vector3 scale = acid.transform.localScale;

        scale.y += 0.5f;

        if (scale.y >= tube.maximumSize)
        {
            scale.y = tube.maximumSize;
        }

        acid.transform.localScale = scale;

        if (scale.y >= tube.maximumSize)
        {
            GlobalProperties.Agent.GetComponent<Player>().GameOver();
            yield break;
        }

        StartCoroutine(FailureCutScene());
    }

    /// <summary>
    /// Handles a click on a screw with the screwdriver. The screw is chosen by the clicked name's
    /// last two letters, checked in the order TL, TR, BR, BL. Other names change nothing but still
    /// reach the all-screws check.
    /// </summary>
    public void ScrewAScrew(GameObject selected)
    {
        if (!isEnabled) return;

        if (selectedTool == "ScrewDriver")
        {
            string name = selected.name;

            if (name.EndsWith("TL"))
            {
                doorScrewsState[0] = true;
                doorScrews[0].transform.localScale = Vector3.zero;
                GlobalProperties.AudioManager.Play("FX_ScrewDriver");
            }
            else if (name.EndsWith("TR"))
            {
                doorScrewsState[1] = true;
                doorScrews[1].transform.localScale = Vector3.zero;
                GlobalProperties.AudioManager.Play("FX_ScrewDriver");
            }
            else if (name.EndsWith("BR"))
            {
                doorScrewsState[2] = true;
                doorScrews[2].transform.localScale = Vector3.zero;
                GlobalProperties.AudioManager.Play("FX_ScrewDriver");
            }
            else if (name.EndsWith("BL"))
            {
                doorScrewsState[3] = true;
                doorScrews[3].transform.localScale = Vector3.zero;
                GlobalProperties.AudioManager.Play("FX_ScrewDriver");
            }

            // Once all four screws are out, the close-up door and frame animate, the environment
            // door opens and FuseBoxDoorOpen is raised. This check runs on every screwdriver
            // click, so a click after the door is open repeats it.
            if (doorScrewsState[0] && doorScrewsState[1] && doorScrewsState[2] && doorScrewsState[3])
            {
                doorOpen = true;

                fuseBoxDoor.GetComponent<Animator>().SetTrigger("Open");
                fuseBoxDoorInEnvironment.GetComponent<E1_R5_FuseBoxDoor>().Open();

                GlobalProperties.AudioManager.Play("FX_OpenFuseBox");

                fuseBoxFrame.GetComponent<Animator>().SetTrigger("Zoom");

                OnFuseBoxDoorOpen();
            }
        }
    }

    /// <summary>
    /// Stores the clicked object's name as the tool and shows the matching highlight. Any other
    /// name clears both highlights and leaves no tool active for cutting or screwing.
    /// </summary>
    public void SelectTool(GameObject selected)
    {
        if (!isEnabled) return;

        string toolName = selected.name;

        this.selectedTool = toolName;

        if (toolName == "Pliers")
        {
            plierSelector.transform.localScale = new Vector3(1f, 1f, 1f);
            screwDriverSelector.transform.localScale = Vector3.zero;
        }
        else if (toolName == "ScrewDriver")
        {
            plierSelector.transform.localScale = Vector3.zero;
            screwDriverSelector.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            plierSelector.transform.localScale = Vector3.zero;
            screwDriverSelector.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Scales the overlay away, unlocks input and brings back the inventory button and using slot
    /// that Show hid. Both cut scenes also call it first.
    /// </summary>
    public void Hide()
    {
        GlobalProperties.GameController.isInputLocked = false;

        fuseBoxPuzzle.transform.localScale = Vector3.zero;
        fuseBoxBackground.transform.localScale = Vector3.zero;
        backButton.transform.localScale = Vector3.zero;

        GlobalProperties.InventoryButton.Show();
        GlobalProperties.UsingSlot.Show();
    }
}
