/*
 * While visible is true, shows the ReverseTimer on the same object as on-screen text; otherwise
 * hides it by zero scale. When that timer runs out, it ends the game through the agent's Player,
 * except in room 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalAcidMachineTimer : MonoBehaviour
{
    public Text timerText;
    ReverseTimer timer;
    public bool visible = false;
    
    // Start is called before the first frame update
    void Start()
    {
        timer = GetComponent<ReverseTimer>();
        timer.Timeout += Timer_Timeout;
    }

    private void OnDestroy() {
        timer.Timeout -= Timer_Timeout;
    }

    void Timer_Timeout()
    {
        if (GlobalProperties.CurrentRoomNumber != 5)
            GlobalProperties.Agent.GetComponent<Player>().GameOver();
    }


    // Update is called once per frame
    void Update()
    {
        if (visible)
        {
            transform.localScale = new Vector3(1,1,1);
            timerText.text = timer.timerText;
        }
        else
            transform.localScale = Vector3.zero;
    }
}
