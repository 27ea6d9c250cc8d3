/*
 * Applies the inspector's transparency sort mode to this camera when it wakes.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraAlphaSort : MonoBehaviour {

    public TransparencySortMode m_sortMode;

    private void Awake()
    {
        this.camera.transparencySortMode = m_sortMode;
    }
}
