/*
 * Describes a course: its kind and the in-game camera nodes, in ascending x, that the
 * PlatformerCamera follows.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ECourseType
{
    Standard,
    Knockout
}

public class CourseDescriptor : MonoBehaviour
{
    [SerializeField]
    private List<Transform> m_inGameCameraNodes = new List<Transform>();
    [SerializeField]
    private ECourseType m_courseType;

    public List<Transform> InGameCameraNodes
    {
        get { return m_inGameCameraNodes; }
    }

    public ECourseType CourseType
    {
        get { return m_courseType; }
    }
}
