using UnityEngine;

public class DialogTest : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {

    }
}
