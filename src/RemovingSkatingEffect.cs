/*
 * Raises the Walk event each frame while no foot is on the floor, or on every frame when active is
 * false. The two touch handlers set the grounded flag. While grounded, Update starts a coroutine
 * that clears the flag after lagBetweenSteps milliseconds, so Walk pauses briefly after each
 * footfall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemovingSkatingEffect : MonoBehaviour
{
    private bool isGround = false;
    private DateTime time1;

    public bool active = true;
    /// <summary>
    /// Milliseconds; the default of 40 gives a 0.04-second pause.
    /// </summary>
    public int lagBetweenSteps = 40;

    public event WalkEventHanlder Walk;

    public delegate void WalkEventHanlder();

    public void OnWalk()
    {
        if (Walk != null)
        {
            Walk();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    private void FootLeftTouchFloor()
    {
        isGround = true;
    }

    private void RootRightTouchFloor()
    {
        isGround = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (active)
        {
            if (!isGround)
            {
                OnWalk();
            }
            else
            {
                // A new coroutine is started on every grounded frame. The first one to finish
                // clears isGround.
                StartCoroutine(WaitForLag());
            }
        }

        else
        {
            OnWalk();
        }
    }

    IEnumerator WaitForLag()
    {
        yield return new WaitForSeconds(lagBetweenSteps / 1000f);
        isGround = false;
    }
}
