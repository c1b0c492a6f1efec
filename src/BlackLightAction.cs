/*
 * Fades a sprite in while three things hold: the agent has the item with serial "E1R8BlackLight"
 * in the using slot, stands within distance of this object, and has direction equal to
 * agentDirection. Otherwise it fades the sprite back out, and only the alpha channel ever changes.
 */
using UnityEngine;

public class BlackLightAction : MonoBehaviour
{
    public GlobalProperties.Direction agentDirection;
    UseItem useItem;
    SpriteRenderer spriteRenderer;

    public float appearSpeed = 5;
    public float disappearSpeed = 15;

    public float distance = 2f;

    // Start is called before the first frame update
    void Start()
    {
        useItem = GetComponent<UseItem>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        ResetState();
    }

    /// <summary>
    /// Makes the sprite fully transparent without touching its RGB; Start calls it so the sprite
    /// begins hidden.
    /// </summary>
    public void ResetState()
    {
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame alpha moves the fraction deltaTime*speed of the remaining gap. At 60 fps,
        // appearSpeed 5 closes about 8% per frame and disappearSpeed 15 about 25%, so fading out
        // is faster than fading in.
        if (GlobalProperties.UsingSlot.item != null && GlobalProperties.UsingSlot.item.serial == "E1R8BlackLight" &&
        Vector2.Distance(GlobalProperties.Agent.transform.position, transform.position) <= distance &&
        GlobalProperties.Agent.direction == agentDirection )
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                Mathf.Lerp(spriteRenderer.color.a, 1f, Time.deltaTime * appearSpeed));
        else
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                Mathf.Lerp(spriteRenderer.color.a, 0f, Time.deltaTime * disappearSpeed));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, distance);
    }
}
