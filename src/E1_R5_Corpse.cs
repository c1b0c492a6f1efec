using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// When the item use on the corpse completes, marks the game as finished, tries to save, stops both
/// music tracks and loads the E1_Ending scene.
/// </summary>
public class E1_R5_Corpse : MonoBehaviour
{

    UseItem useItem;
    // Use this for initialization
    void Start()
    {
        useItem = GetComponent<UseItem>();
        useItem.IsDone += UseItem_IsDone;
    }

    private void OnDestroy()
    {
        try
        {
            useItem.IsDone -= UseItem_IsDone;
        }
        catch
        {

        }
    }

    private void UseItem_IsDone()
    {
        GlobalProperties.GameController.isGameFinished = true;

        // A failed save is ignored, so the music still stops and the ending scene still loads.
        try
        {
            GlobalProperties.GameController.SaveGame();
        }
        catch
        {
            //save error in puzzle
        }


        //Stop the background and full episode music
        GlobalProperties.AudioManager.Stop("Music_Background");
        GlobalProperties.AudioManager.Stop("Music_Full");

        SceneManager.LoadScene("E1_Ending");
    }
}
