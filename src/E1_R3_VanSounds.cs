/*
 * Public sound hooks for the van, each calling the global audio manager by clip name. OnDrive
 * starts FX_Car only when its source is not already playing, so repeated calls while driving do
 * not restart the sound.
 */
using System.Linq;
using UnityEngine;

public class E1_R3_VanSounds : MonoBehaviour
{
    public void OnDrive()
    {
        // First throws if no fx entry is named FX_Car.
        if (GlobalProperties.AudioManager.fx.Where(c => c.name == "FX_Car").First().source.isPlaying == false)
        {
            GlobalProperties.AudioManager.Play("FX_Car", false);
        }
    }

    public void OnStopCar()
    {
        GlobalProperties.AudioManager.Stop("FX_Car");
    }

    public void OnOpenCarDoor()
    {
        GlobalProperties.AudioManager.Play("FX_CarDoor", false);
    }

    public void OnStartCar()
    {
        GlobalProperties.AudioManager.Play("FX_CarStart", false);
    }
}
