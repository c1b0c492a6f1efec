using UnityEngine;

public class SaveGameAction : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var save = GlobalProperties.GameController.SaveGameObject;
        if (save != null && save.RoomNumber > 1)
        {
            GlobalProperties.AllowPickup = true;
        }
    }
}
