/*
 * Plays the ending video with the game in cut-scene mode and the inventory, using slot, puzzle
 * button and settings button hidden. When the video reaches its end it stops the two music tracks
 * and loads the credits. A left click at any time loads the credits at once, without stopping
 * those tracks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class E1_Ending : MonoBehaviour
{
    public VideoPlayer player;
    // Use this for initialization
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();
        player.loopPointReached += Player_loopPointReached; ;

        GlobalProperties.GameController.StartCutScene();
        GlobalProperties.UsingSlot.Hide();
        GlobalProperties.InventoryButton.Hide();
        GameGlobalProperties.HidePuzzleButton();
        GameObject.Find("SettingsButtonContainer").transform.localScale = Vector3.zero;
    }

    private void OnDestroy()
    {
        // Unsubscribes so a destroyed object is not called back by the player.
        player.loopPointReached -= Player_loopPointReached; ;
    }

    private void Player_loopPointReached(VideoPlayer source)
    {
        // Both background tracks are stopped here. The click path in Update does not stop them.
        GlobalProperties.AudioManager.Stop("Music_Background");
        GlobalProperties.AudioManager.Stop("Music_Full");
        SceneManager.LoadScene("E1_Credits");
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            SceneManager.LoadScene("E1_Credits");
        }
    }
}
