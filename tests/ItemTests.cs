/*
 * Tests for picking up, holding and using items. Each test boots the game, places the player and
 * the item scripts it needs, and drives taps, inventory clicks and frames through StandIn. It then
 * checks the animator flags, inventory list, using slot, sounds and subtitles that result. A
 * pickup or use runs in two halves: a tap starts the agent's animation and locks input. The test
 * then forces the animator into the tagged state and steps a frame, after which the item reaches
 * the inventory or is used up.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : GameTest
{
    [Fact]
    public void TappingAnItemPlaysThePickUpAndPutsItInTheInventory()
    {
        BootGame();
        // The agent starts 0.3 to the left of the knife at x 2.
        var agent = Agent(1.7f);
        var knife = Item<Pickup>("Knife", "E1R1Knife", new Vector3(2, 0, 0));
        knife.soundName = "FX_Pickup";
        var (picked, started) = (0, 0);
        knife.OnPickedUp += () => picked++;
        knife.AnimationStarted += () => started++;
        // Half a second of frames runs before the first tap. AllowPickup is still false from the
        // base constructor, so that tap must neither set Pickup nor lock input.
        StandIn.RunSeconds(0.5f);
        TapWorld(2, 0);
        StandIn.Frame();
        Assert.False(agent.animator.GetBool("Pickup") || GlobalProperties.GameController.isInputLocked);

        (GlobalProperties.AllowPickup, agent.direction) = (true, GlobalProperties.Direction.Right);
        // With pickups allowed and the agent facing right, the same tap sets Pickup, locks input
        // and stops the agent, so Speed reads 0.
        TapWorld(2, 0);
        Assert.True(agent.animator.GetBool("Pickup") && GlobalProperties.GameController.isInputLocked);
        Assert.Equal(0, agent.animator.GetFloat("Speed"));
        // Putting the animator in the PickUp state tagged Pickup lets the next frame finish the
        // pickup.
        agent.animator.SetState("PickUp", "Pickup", true);
        StandIn.Frame();
        // After that frame the knife is the only item in the inventory and is shrunk to zero scale
        // in the scene. Its inventory sprite shows in the open pop-up, its sound plays, each event
        // has been raised exactly once and input is free again.
        Assert.Equal("E1R1Knife", GlobalProperties.Inventory.items.Single().serial);
        Assert.Equal(Vector3.zero, knife.transform.localScale);
        Assert.Same(knife.GetComponent<Item>().inventorySprite, GlobalProperties.ItemInfoPopUp.image.sprite);
        Assert.True(GlobalProperties.ItemInfoPopUp.GetComponent<Animator>().GetBool("Open"));
        Assert.True(Playing("FX_Pickup"));
        Assert.Equal((1, 1), (picked, started));
        Assert.False(GlobalProperties.GameController.isInputLocked);
    }

    [Fact]
    public void BackPackHoldsTheAgentSaysItsLinesOnceAndItsPickUpShowsTheInventory()
    {
        var gameController = BootGame();
        var agent = Agent(3);
        var bag = Item<Pickup>("BackPack", "E1R1BackPack");
        bag.gameObject.AddComponent<BackPack>().stopPosition = new Vector2(0.4f, 0);
        // Two frames with the agent at x 3 leave it where it stood.
        StandIn.Run(2);
        Assert.Equal(3, agent.transform.position.x);
        // At (0.3, 0.5) the agent is within the bag's reach. One frame later the bag holds it at
        // the stop position (0.4, 0), resetting y as well as x.
        agent.transform.position = new Vector3(0.3f, 0.5f, 0);
        StandIn.Frame();
        Assert.Equal(new Vector3(0.4f, 0, 0), agent.transform.position);
        // The next frame shows the first line. The second follows after 2.1 seconds, and five more
        // seconds close the dialog box.
        StandIn.Frame();
        Assert.Equal("It's better to take this bag with me!", Subtitle());
        StandIn.RunSeconds(2.1f);
        Assert.Equal("If I find a useful thing I can carry it in this bag.", Subtitle());
        StandIn.RunSeconds(5);
        Assert.False(gameController.IsDialogBoxOpen);

        // Picking the bag up attaches it to the skeleton's BackPack slot, grows the inventory
        // button to about 1.2 and shows the using slot at scale 1. The dialog lines are not said
        // again.
        GlobalProperties.AllowPickup = true;
        TapWorld(0, 0);
        agent.animator.SetState("PickUp", "Pickup", true);
        StandIn.Frame();
        Assert.Equal("BackPack", agent.GetComponent<SkeletonAnimator>().skeleton.AttachmentOf("BackPack"));
        Assert.Equal(new Vector3(1.200049f, 1.200049f, 1.200049f), GlobalProperties.InventoryButton.transform.localScale);
        Assert.Equal(new Vector3(1, 1, 1), GlobalProperties.UsingSlot.transform.localScale);
        Assert.False(gameController.IsDialogBoxOpen);
    }

    [Fact]
    public void InventoryWindowRendersItemsAndTheChosenItemGoesToTheUsingSlot()
    {
        var gameController = BootGame();
        var agent = Agent(0);
        var hand = agent.GetComponent<SkeletonAnimator>().skeleton;
        var inventory = GlobalProperties.Inventory;
        var button = GlobalProperties.InventoryButton;
        var cleared = 0;
        // ItemCleared is counted so that one clear can be told apart from several.
        GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().ItemCleared += () => cleared++;
        inventory.AddItem("E1R8BlackLight");
        inventory.AddItem("E1R1Crowbar");
        StandIn.Frame();

        // The button toggles the window. The first click opens it, locks input and plays
        // FX_OpenInventory; the second click closes it and unlocks input.
        button.OnClick();
        Assert.True(inventory.IsWindowOpen() && gameController.isInputLocked);
        Assert.True(Playing("FX_OpenInventory"));
        var tiles = inventory.tileImages.Select(t => t.transform.GetChild(0).GetComponent<Image>()).ToArray();
        // Tiles show items in the order they were added, by sprite name. The unused third tile's
        // image stays inactive, which is read here as null.
        Assert.Equal(new[] { "E1R8BlackLight", "E1R1Crowbar", null }, tiles.Take(3).Select(i => i.gameObject.activeSelf ? i.sprite.name : null));
        button.OnClick();
        Assert.False(inventory.IsWindowOpen() || gameController.isInputLocked);

        button.OnClick();
        // Choosing the first tile moves the black light into the using slot, closes the window and
        // puts the backhanduvlight attachment in the left hand. Tapping the using slot then clears
        // it once and restores the HandLeft attachment.
        inventory.tileImages[0].GetComponent<ItemSlot>().UseItem();
        StandIn.Frame();
        Assert.Equal("E1R8BlackLight", GlobalProperties.UsingSlot.item.serial);
        Assert.False(inventory.IsWindowOpen());
        Assert.Equal("backhanduvlight", hand.AttachmentOf("HandLeft"));
        GlobalProperties.UsingSlotGameObject.GetComponent<UsingSlot>().OnMouseDown();
        StandIn.Frame();
        Assert.Null(GlobalProperties.UsingSlot.item);
        Assert.Equal((1, "HandLeft"), (cleared, hand.AttachmentOf("HandLeft")));

        // Removing the crowbar just after choosing it also empties the using slot.
        inventory.tileImages[1].GetComponent<ItemSlot>().UseItem();
        inventory.RemoveItem("E1R1Crowbar");
        Assert.Null(GlobalProperties.UsingSlot.item);
        Assert.Equal("E1R8BlackLight", inventory.items.Single().serial);
        var light = Item<Pickup>("BlackLight", "E1R8BlackLight").GetComponent<Item>();
        light.stateProperty = global::Item.ItemState.InInventory;
        // PushBack on an item in the InInventory state takes it out of the list and restores its
        // scene scale to 1.
        inventory.PushBack(light);
        Assert.Empty(inventory.items);
        Assert.Equal(new Vector3(1, 1, 1), light.transform.localScale);
        inventory.AddItem("E1R1Knife");
        inventory.AddItem("E1R1Crowbar");
        inventory.RemoveAllItem();
        Assert.Empty(inventory.items);

        button.OnClick();
        // A click on the window background closes it and unlocks input, as the second button click
        // did.
        inventory.inventoryBackground.GetComponent<InventoryBackground>().ClickEvent();
        Assert.False(inventory.IsWindowOpen() || gameController.isInputLocked);
    }

    [Fact]
    public void UseItemRunsOnlyWithItsItemAndRemovesItOnceTheAnimationEnds()
    {
        var gameController = BootGame();
        var agent = Agent(2);
        // The door sits at the agent's x 2. It accepts only E1R1Crowbar, removes that item after
        // use, and waits on the Crowbar animation tag.
        var door = Make<UseCrowbarOnDoor>("Door", new Vector3(2, 0, 0), typeof(BoxCollider2D));
        (door.IsEnabled, door.itemSerial, door.removeFromInventory, door.distance) = (true, "E1R1Crowbar", true, 0.5f);
        (door.animationName, door.animationTag, door.soundName) = ("UseCrowbar", "Crowbar", "FX_Pickup");
        var used = 0;
        door.OnAfterItemUsed += () => used++;
        StandIn.RunSeconds(0.5f);
        // With nothing in the using slot, tapping the door does not start UseCrowbar.
        TapWorld(2, 0);
        StandIn.RunSeconds(0.5f);
        Assert.False(agent.animator.GetBool("UseCrowbar"));

        Hold("E1R1Crowbar");
        TapWorld(2, 0);
        // The Crowbar-tagged state stands for the use animation running: input is locked and both
        // the crank and the door's own sound play.
        agent.animator.SetState("Crowbar", "Crowbar");
        StandIn.Frame();
        Assert.True(agent.animator.GetBool("UseCrowbar") && gameController.isInputLocked);
        Assert.True(Playing("FX_CrowbarCrank") && Playing("FX_Pickup"));
        // OnAfterItemUsed waits for the tagged state to end. Half a second inside the state raises
        // nothing, and the event fires once only after the animator moves to Idle, by which time
        // the crowbar is gone from both the slot and the inventory.
        StandIn.RunSeconds(0.5f);
        Assert.Equal(0, used);
        agent.animator.SetState("Idle");
        StandIn.RunSeconds(0.2f);
        Assert.Equal(1, used);
        Assert.Null(GlobalProperties.UsingSlot.item);
        Assert.Empty(GlobalProperties.Inventory.items);
        StandIn.Frame();
        Assert.Equal("I can't open it with crowbar!", Subtitle());
    }

    [Fact]
    public void BlackLightRevealsTheSpriteWhenHeldNearFacingTheRightWay()
    {
        BootGame();
        var agent = Agent(0);
        // The stain lies at x 1, to the right of the agent at the origin, and asks for an agent
        // facing Right.
        var stain = Make<BlackLightAction>("Stain", new Vector3(1, 0, 0), typeof(SpriteRenderer), typeof(UseItem));
        stain.agentDirection = GlobalProperties.Direction.Right;
        StandIn.Frame();
        // Holding the black light before the agent is set to face right leaves the stain's alpha
        // at 0 after a second.
        Hold("E1R8BlackLight");
        StandIn.RunSeconds(1);
        Assert.Equal(0, stain.GetComponent<SpriteRenderer>().color.a);

        // Facing right brings the alpha to about 1 within a second. Moving the agent to x -2,
        // three units from the stain, fades it back to about 0 within half a second.
        agent.direction = GlobalProperties.Direction.Right;
        StandIn.RunSeconds(1);
        Assert.InRange(stain.GetComponent<SpriteRenderer>().color.a, 0.99f, 1);
        agent.transform.position = new Vector3(-2, 0, 0);
        StandIn.RunSeconds(0.5f);
        Assert.InRange(stain.GetComponent<SpriteRenderer>().color.a, 0, 0.01f);
    }
}
