/*
 * Spins the attached Rigidbody about its local x axis while the up or down arrow is held. Each
 * frame it feeds the resulting spin into the _MotionAmount float of a separate renderer's
 * material.
 */
using UnityEngine;

public class ExampleWheelController: MonoBehaviour {
    public float acceleration;
    public Renderer motionVectorRenderer;

    static class Uniforms
    {
        internal static readonly int _MotionAmount     = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    void Start(){
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }
    
    void Update(){
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0f, 0f), ForceMode.Acceleration);
            
        // The spin is scaled and clamped to ±0.25: an x angular velocity of -10 gives 0.1, and any
        // magnitude past 25 saturates.
        var amount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat (Uniforms._MotionAmount , Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }

}
