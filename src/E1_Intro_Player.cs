using UnityEngine;

public class E1_Intro_Player : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Player>().ShowBackPack(false);
    }
}
