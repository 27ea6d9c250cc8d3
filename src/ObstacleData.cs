/*
 * Names an obstacle of the course.
 */
using UnityEngine;

public class ObstacleData : MonoBehaviour
{
    [SerializeField]
    private string m_obstacleName = string.Empty;

    public string ObstacleName
    {
        get { return m_obstacleName; }
    }
}
