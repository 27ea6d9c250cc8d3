/*
 * Zooms the PlatformerCamera with a two-finger pinch: spreading the fingers zooms in, in
 * proportion to their distance when the pinch began.
 */
using UnityEngine;

public class CameraZoomPinch : MonoBehaviour
{
    public bool enablePinch = true;

    private float m_zoom = 1f;
    private float m_startZoom;
    private float m_startDistance;

    public bool isPinching
    {
        get { return enablePinch && Input.touches.Length == 2; }
    }

    private void Update()
    {
        if (!isPinching)
        {
            m_startDistance = 0f;
            return;
        }

        float distance = (Input.touches[0].position - Input.touches[1].position).magnitude;
        if (m_startDistance <= 0f)
        {
            m_startDistance = distance;
            m_startZoom = m_zoom;
            return;
        }

        m_zoom = Mathf.Clamp01(m_startZoom * m_startDistance / distance);
        GetComponent<PlatformerCamera>().SetZoom(m_zoom);
    }
}
