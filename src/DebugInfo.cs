/*
 * Applies gameTimeScale to the game's time scale each frame.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
    public float gameTimeScale = 1.0f;

    private void Update()
    {
        Time.timeScale = gameTimeScale;
    }
}
