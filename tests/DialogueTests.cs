/*
 * Tests the game controller's subtitle queue, Persian subtitle display, the intro cut scene that
 * ends by loading E1_R1, and the puzzle hints with the helper's placement. Box finds the dialog
 * box through its CharacterRepository, inactive objects included, and Text reads a named child's
 * text. The assertions therefore check what the box holds rather than the controller's own fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Dialog = GameController.Dialog;

public class DialogueTests : GameTest
{
    static Transform Box => Resources.FindObjectsOfTypeAll<CharacterRepository>()[0].transform;
    static string Text(string name) => Box.Find(name).GetComponent<Text>().text;

    [Fact]
    public void SubtitlesShowInTurnForTheirTimeAndCanBeSkippedOrStopped()
    {
        var gameController = BootGame();
        var ended = 0;
        gameController.OnAllSubtitlesEnded += () => ended++;
        // Subtitles play one after another for their Time in seconds: "one" until about 1 s and
        // "two" until about 3 s. OnAllSubtitlesEnded fires once, after the box has closed.
        gameController.ShowSubTitle(true, new Dialog { EnText = "one", Time = 1, characterSerial = "MG" }, new Dialog { EnText = "two", Time = 2 });
        StandIn.Frame();
        Assert.True(gameController.IsDialogBoxOpen);
        Assert.Equal("one", Text("Subtitle_EN"));
        Assert.Equal("MG", Box.Find("SpeakerIcon_EN").GetComponent<Image>().sprite.name);
        StandIn.RunSeconds(1.05f);
        Assert.Equal("two", Text("Subtitle_EN"));
        StandIn.RunSeconds(1.9f);
        Assert.Equal(0, ended);
        StandIn.RunSeconds(0.2f);
        Assert.False(gameController.IsDialogBoxOpen);
        StandIn.Run(5);
        Assert.Equal(1, ended);

        // SkipCurrentSubtitle cuts the nine-second "three" short, so "four" shows within two runs.
        gameController.ShowSubTitle(true, new Dialog { EnText = "three", Time = 9 }, new Dialog { EnText = "four", Time = 9 });
        StandIn.Frame();
        gameController.SkipCurrentSubtitle();
        StandIn.Run(2);
        Assert.Equal("four", Text("Subtitle_EN"));

        // HideSubTitle leaves the text in place, while StopAllSubtitles closes the box, which
        // stays closed through ten more seconds.
        gameController.ShowSubTitle(false, new Dialog { EnText = "five", Time = 9 });
        StandIn.Frame();
        gameController.HideSubTitle();
        Assert.Equal("five", Text("Subtitle_EN"));
        gameController.StopAllSubtitles();
        Assert.False(gameController.IsDialogBoxOpen);
        StandIn.RunSeconds(10);
        Assert.False(gameController.IsDialogBoxOpen);
    }

    [Fact]
    public void PersianSubtitleShowsTheFaText()
    {
        var gameController = BootGame();
        gameController.Language = "FA";
        // Under FA the Persian text goes to the Subtitle child, the English child is inactive, and
        // the speaker icon is named after characterSerial.
        gameController.ShowSubTitle(true, new Dialog { EnText = "one", FaText = "یک", Time = 1, characterSerial = "EL" });
        StandIn.Frame();
        Assert.Equal("یک", Text("Subtitle"));
        Assert.False(Box.Find("Subtitle_EN").gameObject.activeSelf);
        Assert.Equal("EL", Box.Find("SpeakerIcon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void IntroPlaysTheDialogueThenTheMurdererEntersTheBodyAndRoomOneLoads()
    {
        var gameController = BootGame();
        E1_Intro_Director director = null;
        SceneManager.LoadScene("E1_Intro");
        StandIn.Frame();
        // The director and its objects are built by hand after the scene loads, and CameraFollow's
        // followSpeed is set through Set.
        StandIn.Build(() =>
        {
            director = Make<E1_Intro_Director>("Director");
            director.Camera1 = Make<Camera>("Camera1", new Vector3(0, 0, -10), typeof(CameraFade), typeof(CameraFollow));
            director.Camera1.tag = "MainCamera";
            director.EL = new GameObject("EL", typeof(Animator), typeof(E1_Intro_EL));
            director.EL.GetComponent<E1_Intro_EL>();
            new GameObject("Graphics", typeof(Animator)).transform.SetParent(director.EL.transform);
            director.Camera1.GetComponent<CameraFollow>().target = director.EL;
            Set(director.Camera1.GetComponent<CameraFollow>(), "followSpeed", 3f);
            director.murderer = new GameObject("Murderer", typeof(Animator), typeof(E1_Intro_Murderer));
        });
        StandIn.Frame();
        Assert.True(Playing("FX_Ambient"));
        Assert.Equal(Vector3.zero, gameController.transform.Find("Canvas/MenuManager/Menus/MainMenu").localScale);
        Assert.Equal(Vector3.zero, GlobalProperties.InventoryButton.transform.localScale);
        // One second in, both the EL animator and its Graphics child have Go set.
        StandIn.RunSeconds(1);
        Assert.True(director.EL.GetComponent<Animator>().GetBool("Go"));
        Assert.True(director.EL.transform.Find("Graphics").GetComponent<Animator>().GetBool("Go"));

        // The animation callbacks are called directly. Leaving the body sends the murderer, and
        // reaching EL starts eleven dialogues. EnterBody is set only after these have played,
        // between 47.5 and 48.5 s later.
        director.EL.GetComponent<E1_Intro_EL>().OnELLeftHerBody();
        Assert.True(director.murderer.GetComponent<Animator>().GetBool("Go"));
        var murderer = director.murderer.GetComponent<E1_Intro_Murderer>();
        murderer.OnReachEL();
        StandIn.Frame();
        Assert.Equal(11, gameController.dialogs.Length);
        Assert.Equal("Why are you staring at the body like that?", Text("Subtitle_EN"));
        Assert.Equal("Besides, trust doesn't mean anything for the dead.", gameController.dialogs[10].EnText);
        StandIn.RunSeconds(47.5f);
        Assert.False(director.murderer.GetComponent<Animator>().GetBool("EnterBody"));
        StandIn.RunSeconds(1);
        Assert.True(director.murderer.GetComponent<Animator>().GetBool("EnterBody"));

        // EnteredElsBody loads E1_R1 on the next frame.
        murderer.EnteredElsBody();
        StandIn.Frame();
        Assert.Equal("E1_R1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HintsFollowTheRoomStatesAndTheHelperComesToItsMarkerFacingTheAgent()
    {
        var gameController = BootGame();
        var hand = new GameObject("Hand", typeof(Animator));
        hand.transform.SetParent(new GameObject("TapIconContainer").transform);
        // R1 with states 4 and 5 unchanged gives the knife hint and shows the tap-icon hand. Hint
        // sets the room number before UpdateHelp, so each call reads that room's hint.
        gameController.SaveRoomSetting(new RoomSetting { RoomName = "R1", States = { new RoomState { Id = 4 }, new RoomState { Id = 5 } } });
        string Hint(int room)
        {
            GlobalProperties.CurrentRoomNumber = room;
            GameGlobalProperties.UpdateHelp();
            return GameGlobalProperties.currentPuzzleHint_EN;
        }
        Assert.Equal("You can release yourself with that knife.", Hint(1));
        Assert.True(hand.GetComponent<Animator>().GetBool("Show"));
        // Marking R1's state 4 and the master room's state 9 (index 8) moves room 1 to the
        // blood-stain hint and room 7 to the safe hint, while room 2 gives only "...".
        Room("R1").States[0].IsChanged = Room("*").States[8].IsChanged = true;
        Assert.Equal("Maybe you can find out the password from blood stains.", Hint(1));
        Assert.Equal("We should open the safe.", Hint(7));
        Assert.Equal("...", Hint(2));
        // Room 8's hint uses R8 state 3, which is marked changed, while R7 state 1 is present but
        // unchanged.
        gameController.SaveRoomSetting(new RoomSetting { RoomName = "R7", States = { new RoomState { Id = 1 } } });
        gameController.SaveRoomSetting(new RoomSetting { RoomName = "R8", States = { new RoomState { Id = 3, IsChanged = true } } });
        Assert.Equal("Maybe the UV light will help us find out the password.", Hint(8));

        var agent = Agent(-5);
        var helper = GameGlobalProperties.PuzzleHelper;
        // Starting from the Hide state, ShowHelp moves the helper to the marker's position and
        // copies the marker's scale and sorting order.
        var marker = Make<HelperPositionMarker>("HelperPosition", new Vector3(2, 1, 0));
        (marker.scale, marker.layerOrder) = (0.5f, 7);
        helper.animator.SetState("Hide");
        GameGlobalProperties.PuzzleHelpButton.GetComponent<Helper>().ShowHelp();
        Assert.Equal(new Vector3(2, 1, 0), helper.transform.position);
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), helper.transform.localScale);
        Assert.Equal(7, helper.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(helper.animator.GetBool("Show"));

        // The helper and the ghost face the agent. With the agent at −5, left of both, their x
        // scales turn negative, and moving the agent to 5 turns them back. Meanwhile the current
        // hint is shown as a subtitle.
        helper.GetComponent<PuzzleHelpAnimator>().ShowHelp();
        var ghost = Make<Ghost_EL_General>("Ghost", new Vector3(1, 0, 0));
        StandIn.Frame();
        Assert.Equal("Maybe the UV light will help us find out the password.", Text("Subtitle_EN"));
        Assert.Equal(-0.5f, helper.transform.localScale.x);
        Assert.Equal(-1, ghost.transform.localScale.x);
        agent.transform.position = new Vector3(5, 0, 0);
        StandIn.Frame();
        Assert.Equal(0.5f, helper.transform.localScale.x);
        Assert.Equal(1, ghost.transform.localScale.x);
    }
}
