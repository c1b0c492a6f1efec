using UnityEngine;

/// <summary>
/// Shows either the open or the closed fuse box door by scaling one to full size and the other to
/// zero.
/// </summary>
public class E1_R5_FuseBoxDoor : MonoBehaviour
{

    public GameObject open;
    public GameObject closed;


    public void Open()
    {

        open.transform.localScale = new Vector3(1f, 1f, 1f);
        closed.transform.localScale = Vector3.zero;
    }

    public void Close()
    {
        closed.transform.localScale = new Vector3(1f, 1f, 1f);
        open.transform.localScale = Vector3.zero;

    }

}
