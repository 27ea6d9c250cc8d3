/*
 * Makes the camera follow a target object. The camera orbits at a set distance behind a
 * constrained offset point, and its vertical position is clamped to the level bounds. SetTarget
 * places the camera immediately and resets zoom and offset. RotateCamera adjusts a clamped
 * rotation. LateUpdate uses that rotation to recompute position and look direction every frame
 * after movement. CamBounds clamps the offset and can draw its rectangle for debugging.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    #region Public Interface

    public void Awake()
    {
        // We need to remember the original rotation of
        // the camera so that updating the rotation as we
        // rotate the camera is always correct.
        //
        m_orientation = transform.localRotation;
    }

    public void Start()
    {
        if (m_camTarget)
        {
            // Start applies any target assigned in the inspector, using the orientation saved in
            // Awake.
            SetTarget(m_camTarget);
        }
    }

    public Transform GetTarget()
    {
        return m_target;
    }

    /// <summary>
    /// A null target only clears the tracked transform, so LateUpdate stops moving the camera and
    /// the camera keeps its last pose.
    /// </summary>
    public void SetTarget(GameObject target)
    {
        if (target == null)
        {
            m_target = null;
            return;
        }

        AudioListener listener = GetComponent<AudioListener>();
        if (listener)
        {
            // Fixed mode makes the listener compute its velocity in the physics step rather than
            // per frame.
            listener.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
        }

        m_camTarget = target;
        m_target = target.transform;

        m_targetLocalPosition = m_target.localPosition;

        // Places the camera m_minZoom units back along its current forward from the offset target
        // point. It then restores the orientation saved in Awake, resets zoom to the minimum and
        // clears the damped offset.
        m_targetPosition = m_target.position + m_targetOffset;

        transform.position = m_targetPosition - transform.forward * m_minZoom;
        transform.LookAt(m_targetPosition);
        transform.localRotation = m_orientation;

        m_zoom = m_minZoom;
        m_offsetPosition = Vector3.zero;
    }

    /// <summary>
    /// Delta is scaled so that 1 unit means 90 degrees. Euler angles above 180 are wrapped to
    /// negative values so the clamps work around zero. For example, a pitch of 350 becomes -10, and
    /// adding 0.5 times 90 gives 35.
    /// </summary>
    public void RotateCamera(Vector2 delta)
    {
        delta *= 90f;

        Vector3 ea = targetRotation.eulerAngles;
        if (ea.x > 180f)
        {
            ea.x -= 360f;
        }

        if (ea.y > 180f)
        {
            ea.y -= 360f;
        }

        // Yaw is limited to plus or minus 20 degrees, pitch to -20 through 70 degrees, and roll is
        // cleared.
        ea.y = Mathf.Clamp(ea.y - delta.x, -20.0f, 20.0f);
        ea.x = Mathf.Clamp(ea.x + delta.y, -20.0f, 70.0f);
        ea.z = 0.0f;

        targetRotation.eulerAngles = ea;
    }

    public void LateUpdate()
    {
        // Skips frames with no elapsed time, such as when the time scale is zero.
        if (m_target == null || Time.deltaTime < float.Epsilon)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        Vector3 targetPositionFull = m_target.position + m_targetOffset;

        // dampen the offset
        //
        Vector3 targetCurrentOffsetPos = Vector3.zero; //relative to character position

        float decelDamping = m_decelDamping;

        // The offset always decays toward zero and stays inside m_camTargetBounds. With damping
        // 0.5 and a frame of 0.02 seconds, each frame moves it 1 percent of the way.
        m_offsetPosition = m_camTargetBounds.ConstrainVector3(
            Vector3.Slerp(m_offsetPosition, targetCurrentOffsetPos, decelDamping * deltaTime));


        // update the camera position
        //
        this.transform.position = ConstrainToLevel(
            targetPositionFull + m_offsetPosition - targetRotation * Vector3.forward * m_zoom);

        // The camera sits m_zoom units back along targetRotation's forward from the offset target,
        // with only its height clamped to the level. It then looks at the unclamped point, so a
        // clamped camera tilts toward the target.
        this.transform.LookAt(targetPositionFull + m_offsetPosition);

        m_targetPosition = targetPositionFull;

        if (m_debugDraw)
        {
            DebugRender();
        }
    }

    public float PanSpeedMax
    {
        get
        {
            return m_cameraPanSpeedMax;
        }
    }

    public float PanSpeedMin
    {
        get
        {
            return m_cameraPanSpeedMin;
        }
    }

    #endregion

    #region Private Members

    private const float THRESHOLD = 0.0001f;

    /// <summary>
    /// the object to track
    /// </summary>
    [SerializeField]
    private GameObject m_camTarget = null;

    /// <summary>
    /// render debug helpers
    /// </summary>
    [SerializeField]
    bool m_debugDraw;

    /// <summary>
    /// maximum pan speed allowed in rotations per second (1 = 360deg)
    /// </summary>
    [SerializeField]
    float m_cameraPanSpeedMax = 15.0f;

    /// <summary>
    /// the minimum pan speed allowed in rotations per second (1 = 360deg)
    /// </summary>
    [SerializeField]
    float m_cameraPanSpeedMin = 5.0f;

    /// <summary>
    /// minimum distance from target
    /// </summary>
    [SerializeField]
    float m_minZoom = 10f;

    /// <summary>
    /// the maximum allowed movement in the camera target
    /// </summary>
    [SerializeField]
    CamBounds m_camTargetBounds = new CamBounds(-2f, 2f, -1f, 1f);

    /// <summary>
    /// how much we dampen the direction
    /// </summary>
    [SerializeField]
    float m_decelDamping = 0.5f;

    [SerializeField]
    public Vector3 m_targetOffset = new Vector3(1.5f, 1.7f, 0f);

    [SerializeField]
    public Rect m_levelBounds;

    private Transform m_target;
    private Vector3 m_targetPosition;
    private float m_zoom;

    private Vector3 m_offsetPosition;
    private Quaternion m_orientation;

    public Vector3 m_targetLocalPosition;
    private Quaternion targetRotation;

    /// <summary>
    /// Only y is clamped; x and z pass through unchanged.
    /// </summary>
    Vector3 ConstrainToLevel(Vector3 v)
    {
        v.y = Mathf.Clamp(v.y, m_levelBounds.yMin, m_levelBounds.yMax);

        return v;
    }

    void DebugRender()
    {
        Vector3 targetPositionFull = m_target.position + m_targetOffset;
        DrawCross(targetPositionFull + m_offsetPosition, 1.0f, Color.red);

        DrawCross(m_targetPosition, 1.0f, Color.yellow);

        m_camTargetBounds.DebugDraw(targetPositionFull, Color.red);
    }

    /// <summary>
    /// Draws three axis-aligned lines of length l centred on v.
    /// </summary>
    void DrawCross(Vector3 v, float l, Color c)
    {
        Debug.DrawLine(
            v - Vector3.forward * l / 2.0f,
            v + Vector3.forward * l / 2.0f, c);

        Debug.DrawLine(
            v - Vector3.up * l / 2.0f,
            v + Vector3.up * l / 2.0f, c);

        Debug.DrawLine(
            v - Vector3.right * l / 2.0f,
            v + Vector3.right * l / 2.0f, c);
    }

    /// <summary>
    /// Clamps value into min..max and maps it linearly into newMin..newMax, so 5 in 0..10 maps to
    /// 50 in 0..100. Equal min and max divide by zero.
    /// </summary>
    float ConvertToNewRange(float value, float min, float max, float newMin, float newMax)
    {
        value = (Mathf.Clamp(value, min, max) - min) / (max - min);

        return newMin + ((newMax - newMin) * value);
    }

    #endregion
}

// class to constrain a vector.
//
[System.Serializable]
public class CamBounds
{
    /// <summary>
    /// The limits apply to x and y only; ConstrainVector3 never changes z.
    /// </summary>
    public float xMin;
    public float xMax;
    public float yMin;
    public float yMax;

    public CamBounds(float minx, float maxx, float miny, float maxy)
    {
        xMin = minx;
        xMax = maxx;
        yMin = miny;
        yMax = maxy;
    }

    /// <summary>
    /// Each axis is clamped independently, so a vector of (3, -5, 4) with bounds x -2..2 and y
    /// -1..1 becomes (2, -1, 4).
    /// </summary>
    public Vector3 ConstrainVector3(Vector3 v)
    {
        if (v.x < xMin)
        {
            v.x = xMin;
        }
        else if (v.x > xMax)
        {
            v.x = xMax;
        }

        if (v.y < yMin)
        {
            v.y = yMin;
        }
        else if (v.y > yMax)
        {
            v.y = yMax;
        }

        return v;
    }

    public Vector3 topLeft
    {
        get
        {
            return new Vector3(xMin, yMin);
        }
    }

    public Vector3 topRight
    {
        get
        {
            return new Vector3(xMax, yMin);
        }
    }

    public Vector3 bottomLeft
    {
        get
        {
            return new Vector3(xMin, yMax);
        }
    }

    public Vector3 bottomRight
    {
        get
        {
            return new Vector3(xMax, yMax);
        }
    }

    /// <summary>
    /// Draws the four edges of the bounds rectangle, shifted by p.
    /// </summary>
    public void DebugDraw(Vector3 p, Color c)
    {
        Debug.DrawLine(p + topLeft, p + topRight, c);
        Debug.DrawLine(p + topLeft, p + bottomLeft, c);
        Debug.DrawLine(p + bottomRight, p + topRight, c);
        Debug.DrawLine(p + bottomRight, p + bottomLeft, c);
    }
}
