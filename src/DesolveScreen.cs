/*
 * Fades a full-screen Image to and from color. FadeOut raises alpha from 0 to 1 and FadeIn lowers
 * it from 1 to 0. After a fade-in finishes, the object is scaled to zero until the next call
 * restores its scale. Each finish raises its own event. Start must have run before either call,
 * since it fetches the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DesolveScreen : MonoBehaviour
{
    public Color color;
    public bool IsLocked = true;
    public float speed = 0.5f;

    bool start = false;
    bool isFadeIn = false;

    Image desolveImage;

    #region Declarations
    public delegate void FadeInEndedHandler();
    public event FadeInEndedHandler FadeInEnded;

    protected virtual void OnFadeInEnded()
    {
        if (FadeInEnded != null)
        {
            FadeInEnded();
        }
    }

    public delegate void FadeOutEndedHandler();
    public event FadeOutEndedHandler FadeOutEnded;

    protected virtual void OnFadeOutEnded()
    {
        if (FadeOutEnded != null)
        {
            FadeOutEnded();
        }
    }
    #endregion 


    // Start is called before the first frame update
    void Start()
    {
        desolveImage = GetComponent<Image>();

        color.a = 0;
    }

    public void FadeOut()
    {
        desolveImage.transform.localScale = new Vector3(1, 1, 1);

        color.a = 0;
        desolveImage.color = color;
        isFadeIn = false;
        start = true;
    }

    public void FadeIn()
    {
        desolveImage.transform.localScale = new Vector3(1, 1, 1);

        color.a = 1;
        desolveImage.color = color;
        isFadeIn = true;
        start = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!start)
            return;

        if (isFadeIn)
        {
            // Steps are taken per frame, without Time.deltaTime. With speed 0.5, a fade-in takes
            // two frames (1 → 0.5 → 0), while a fade-out adds 0.05 per frame and needs about
            // twenty.
            color.a -= 1 * speed;
            desolveImage.color = color;

            if (color.a <= 0)
            {
                start = false;
                transform.localScale = Vector3.zero;
                OnFadeInEnded();
            }
        }
        else
        {
            color.a += 0.1f * speed;
            desolveImage.color = color;

            if (color.a >= 1)
            {
                start = false;
                OnFadeOutEnded();
            }
        }
    }
}
