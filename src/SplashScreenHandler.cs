/*
 * Picks the splash sprite from GameController.Language: "EN" gives the English image, "FA" the
 * Persian one, and any other value leaves the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenHandler : MonoBehaviour
{
    public Image splashImage;
    public Sprite englishImage;
    public Sprite persianImage;
    // Start is called before the first frame update
    void Start()
    {
        if (GlobalProperties.GameController.Language == "EN")
        {
            splashImage.sprite = englishImage;
        }
        else if (GlobalProperties.GameController.Language == "FA")
        {
            splashImage.sprite = persianImage;
        }
    }
}
