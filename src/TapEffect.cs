using UnityEngine;

/// <summary>
/// Effect shown where the player taps an interactable object
/// </summary>
public class TapEffect : MonoBehaviour
{
    public enum EffectType
    {
        Normal
    }

    public void Play(Vector2 position, EffectType type)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        GetComponent<Animator>().SetTrigger(type.ToString());
    }
}
