/*
 * Looks up a character's sprite in the inspector-assigned array by position, by serial or by asset
 * identity. Every lookup returns null instead of throwing when nothing matches.
 */
using System.Linq;
using UnityEngine;

public class CharacterRepository : MonoBehaviour
{
    public Character[] characters;

    public Sprite GetCharacterSprite(int index)
    {
        try
        {
            // An out-of-range index or an unassigned array is caught below and yields null.
            return characters[index].image;
        }
        catch
        {
            return null;
        }
    }

    public Sprite GetCharacterSprite(string serial)
    {
        try
        {
            // With duplicate serials, the first entry in array order wins.
            var character = characters.Where(c => c.serial == serial).FirstOrDefault();
            if (character != null)
            {
                return character.image;
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    public Sprite GetCharacterSprite(Character info)
    {
        try
        {
            // Matches by instance ID, so only the very same asset object counts. A null info
            // throws and lands in the catch.
            var character = characters.Where(c => c.GetInstanceID() == info.GetInstanceID()).FirstOrDefault();
            if (character != null)
            {
                return character.image;
            }

            return null;
        }
        catch
        {
            return null;
        }
    }
}
