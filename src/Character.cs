/*
 * Asset data pairing a serial string and a display name with a sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character", menuName = "StaringAbyss/Character", order = 1)]
public class Character : ScriptableObject
{
    public string serial;
    public string characterName;

    public Sprite image;
}
