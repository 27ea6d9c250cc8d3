/*
 * When any collider enters this trigger, the main camera's PlatformerCamera is told to blend to
 * m_cameraNode, with m_blendTime as the rate.
 */
using UnityEngine;

public class PlatformerCameraOverride : MonoBehaviour {

    public Transform m_cameraNode;
    public float m_blendTime = 1f;
	
	private void Start () {
	
	}

    private void OnTriggerEnter(Collider other)
    {
        if (Camera.main)
        {
            PlatformerCamera c = Camera.main.GetComponent<PlatformerCamera>();

            if (c)
            {

                c.SetOverride(m_cameraNode, m_blendTime);
            }

        }
    }   
}
