/*
 * Reloads the game at once when tapped.
 */
using UnityEngine;


public class E1_GameOver_Load : MonoBehaviour
{
    public void OnTap()
    {
        GlobalProperties.GameController.LoadGame();
    }
}
