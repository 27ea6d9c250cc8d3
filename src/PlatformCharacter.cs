/*
 * The character's platform movement state: whether it stands on the ground, and how long it has
 * stood on it in all.
 */
using UnityEngine;

public class PlatformCharacter : MonoBehaviour
{
    public bool onGround;

    private float m_timeOnGround;

    public float TimeOnGround
    {
        get { return m_timeOnGround; }
    }

    private void Update()
    {
        if (onGround)
        {
            m_timeOnGround += Time.deltaTime;
        }
    }
}
