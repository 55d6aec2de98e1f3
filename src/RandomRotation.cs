/*
 * Gives the object a new random local rotation on every enable, picking each selected axis angle
 * in degrees between minus and plus m_RotationRange.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    public float m_RotationRange;
    public bool m_RandomRotX;
    public bool m_RandomRotY;
    public bool m_RandomRotZ;

    private float m_ValueX;
    private float m_ValueY;
    private float m_ValueZ;
    private Transform m_Transform;

	// Use this for initialization
	void Awake()
    {
        m_Transform = gameObject.transform;
	}
	
    void OnEnable()
    {
        if (m_RandomRotX)
        {
            m_ValueX = Random.Range(-m_RotationRange, m_RotationRange);
        }

        if (m_RandomRotY)
        {
            m_ValueY = Random.Range(-m_RotationRange, m_RotationRange);
        }

        if (m_RandomRotZ)
        {
            m_ValueZ = Random.Range(-m_RotationRange, m_RotationRange);
        }

        // Unselected axes keep their last value, zero until first chosen, and the whole local
        // rotation is replaced.
        m_Transform.localRotation = Quaternion.Euler(m_ValueX, m_ValueY, m_ValueZ);
	}
}
