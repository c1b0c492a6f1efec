/*
 * Gives static, scene-wide access to named objects and components, and holds static state about
 * how the player enters a room. Each getter looks its object up again on every read with
 * GameObject.Find, a tag search or FindObjectOfType, so nothing is cached and every read pays for
 * a scene search. Getters without a try/catch throw a NullReferenceException when the named object
 * is absent or inactive. UsingSlot, UsingSlotGameObject and SaveGameIcon return null in that case.
 * The Entry and room properties are static, so their values outlive scene loads until they are
 * reassigned.
 */
using UnityEngine;

public class GlobalProperties
{
    public static ItemInfoPopUp ItemInfoPopUp { get { return GameObject.Find("ItemInfoPopUp").GetComponent<ItemInfoPopUp>(); } }
    public static DesolveScreen DesolveScreen { get { return GameObject.Find("DesolveScreen").GetComponent<DesolveScreen>(); } }
    public static GameController GameController { get { return GameObject.Find("GameController").GetComponent<GameController>(); } }
    public static Transform GlobalInstances { get { return GameObject.Find("GameController").transform.Find("Instances"); } }
    public static InventoryManager Inventory { get { return GameObject.Find("Inventory").GetComponent<InventoryManager>(); } }
    public static InventoryButton InventoryButton { get { return GameObject.Find("InventoryButton").GetComponent<InventoryButton>(); } }
    /// <summary>
    /// Searches the path Canvas/UsingSlot under the GameController object, while
    /// UsingSlotGameObject searches the whole scene by name. Any exception during the lookup yields
    /// null.
    /// </summary>
    public static ItemSlot UsingSlot { get { try { var itemSlot = GlobalProperties.GameController.transform.Find("Canvas").Find("UsingSlot").GetComponent<ItemSlot>(); if (itemSlot != null) return itemSlot; else return null; } catch { return null; } } }
    public static GameObject UsingSlotGameObject { get { try { return GameObject.Find("UsingSlot"); } catch { return null; } } }
    public static ClickDetector ClickDetector { get { return GameObject.Find("GameController").GetComponent<ClickDetector>(); } }

    /// <summary>
    /// Looks the object up by the "NavAgent" tag and returns null when nothing carries that tag.
    /// The search runs twice on a hit.
    /// </summary>
    public static NavAgent Agent { get { if (GameObject.FindGameObjectWithTag("NavAgent") != null) return GameObject.FindGameObjectWithTag("NavAgent").GetComponent<NavAgent>(); else return null; } }

    public static SaveGameIcon SaveGameIcon { get { try { return GameObject.Find("SaveGameIcon").GetComponent<SaveGameIcon>(); } catch { return null; } } }
    public static ReverseTimer ReverseTimer { get { return GameObject.Find("Timer").GetComponent<ReverseTimer>(); } }
    public enum Direction { Left, Right, Both };

    public static GameObject SubtitleContainer { get { return GameObject.Find("SubtitleContainer"); } }

    public static CharacterRepository CharacterRepository { get { return SubtitleContainer.GetComponent<CharacterRepository>(); } }

    /// <summary>
    /// Nullable, so a missing entry position can be told apart from a real position at the origin.
    /// </summary>
    public static Vector3? EntryRoomPosition { get; set; }
    public static Direction EntryDirection { get; set; }
    public static string EntryOriginNode { get; set; }
    public static string EntryDestinationNode { get; set; }
    public static string EntryPathName { get; set; }
    public static string EntryStaircaseName { get; set; }
    public static int CurrentRoomNumber { get; set; }
    public static bool AllowPickup { get; set; }

    /// <summary>
    /// Returns the first active AudioManager the search finds, or null if there is none.
    /// </summary>
    public static AudioManager AudioManager { get { return Object.FindObjectOfType<AudioManager>(); } }

}
