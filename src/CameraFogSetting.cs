using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFogSetting : MonoBehaviour
{
    public bool enableFog;
    private bool previousFogState;

    void Awake()
    {
        previousFogState = RenderSettings.fog;
    }

    void OnPreRender()
    {
        RenderSettings.fog = enableFog;
    }

    void OnPostRender()
    {
        RenderSettings.fog = previousFogState;
    }
}
