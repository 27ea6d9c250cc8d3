/*
 * Follows a platform character with a spring-damped camera. The camera tracks the character's
 * ragdoll target horizontally, but vertically only while the character is grounded. View direction
 * and distance come from course camera nodes interpolated by x position. Zoom scales that
 * distance. A blend state lets the camera ease toward or away from a fixed override pose.
 * LateUpdate combines these each frame, and SetTarget, SetBlendFrom, SetOverride and SetZoom
 * change the state it reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformerCamera : MonoBehaviour {

    [SerializeField]
    public Rect m_levelBounds;

    public Vector3 m_targetOffset = new Vector3(1.5f, 1.7f, 0f);
    public Vector3 m_defaultLookDirection = new Vector3();

    PlatformCharacter m_target;
    RagdollBlend m_targetRagdoll;
    public float m_springForce;
    public float m_springTimeToDamp50;
    public float m_maxDampVel;
    public float m_zoomSpeed = 1.2f;

    /// <summary>
    /// Spring state: the damped follow point, the last sampled point and time used to estimate
    /// target velocity, and the height last seen on the ground.
    /// </summary>
    Vector3 m_targetPos = Vector3.zero;
    Vector3 m_groundPosOld = Vector3.zero;
    float m_oldTime = 0f;
    float m_lastGroundPos = 0.0f;

    /// <summary>
    /// Override pose and blend: the time runs from 0 to 1 as blend weight, and the direction is its
    /// rate per second, where a negative value blends back to tracking.
    /// </summary>
    Vector3 m_overrideTransform = Vector3.zero;
    Quaternion m_overrideTransformR = new Quaternion();
    float m_overrideTransformTime = 0f;
    float m_overrideTransformDirection = 0f;

    float m_zoom = 1f;
    float m_targetZoom = 1f;
    
    Vector3 m_vel = Vector3.zero;
    Vector3 m_targetVel = Vector3.zero;

    CourseDescriptor m_course = null;

    /// <summary>
    /// Finds the first node with x at or beyond the query and interpolates between it and the
    /// previous node. Nodes are expected in ascending x order. With nodes at 0, 10 and 20 and x of
    /// 15, a is 10, b is 20 and t is 0.5. Before the first node or past the last node, a and b are
    /// the same node and t is 0. The method returns false when the course has no nodes.
    /// </summary>
    bool GetCameraTrack(float x, out Quaternion rot, out Vector3 pos)
    {
        //check if course descriptor is assigned
        if (m_course == null)
        {
            //try to get reference to course from the current scene
            m_course = FindObjectOfType(typeof(CourseDescriptor)) as CourseDescriptor;
        }

        //get course camera node data; without a course there are no nodes
        List<Transform> c = m_course != null ? m_course.InGameCameraNodes : null;

        if (c != null && c.Count > 0)
        {
            int l = 0;
            while (l < c.Count && c[l].position.x < x)
            {
                ++l;
            }

            Transform a = c[Mathf.Max(0, l - 1)];
            Transform b = c[Mathf.Min(l, c.Count - 1)];
            float t = b.position.x == a.position.x ? 0.0f : (x - a.position.x) / (b.position.x - a.position.x);

            //dampen the position 
            t = Mathf.SmoothStep(0f, 1f, t);

            rot = Quaternion.Slerp(a.rotation, b.rotation, t);
            pos = Vector3.Lerp(a.position, b.position, t);

            return true;
        }

        rot = Quaternion.identity;
        pos = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Cancels any override blend. A non-null target also zeroes velocities and seeds the spring
    /// and velocity sampling from the ragdoll's camera target, so the camera starts at rest on it.
    /// </summary>
    public void SetTarget(PlatformCharacter target)
    {
        m_overrideTransformTime = 0f;
        m_overrideTransformDirection = 0f;

        if (target == null)
        {
            m_target = null;
            m_targetRagdoll = null;
            return;
        }

        m_vel = m_targetVel = Vector3.zero;

        m_target = target;
        m_targetRagdoll = target.GetComponent<RagdollBlend>();
        m_groundPosOld = m_targetPos = m_targetRagdoll.GetCameraTarget();
        m_lastGroundPos = m_groundPosOld.y;
        m_oldTime = Time.time;
    }

    /// <summary>
    /// Starts fully at the given pose and blends back to normal tracking over one second, because
    /// the time falls by deltaTime each frame.
    /// </summary>
    public void SetBlendFrom(Vector3 t, Quaternion r)
    {
        m_overrideTransform = t;
        m_overrideTransformR = r;
        m_overrideTransformTime = 1f;
        m_overrideTransformDirection = -1f;
    }

    Vector3 ConstrainToLevel(Vector3 v)
    {
        v.y = Mathf.Clamp(v.y, m_levelBounds.yMin, m_levelBounds.yMax);

        return v;
    }

    private void Start()
    {
        m_defaultLookDirection = transform.forward;
    }

    /// <summary>
    /// Zoom scales the camera distance; 1 is the full track distance and 0 puts the camera on the
    /// look point.
    /// </summary>
    public void SetZoom (float z)
    {
        m_targetZoom = Mathf.Clamp01(z);
    }

    public void LateUpdate()
    {
        if (!m_target)
        {    
            return;
        }

        Vector3 targetPos = m_targetRagdoll.GetCameraTarget();

        bool onGround = m_target.onGround;

        //check if character is using new character movement
        if (m_target.GetComponent<PlatformCharacter2>())
        {
            onGround = m_target.GetComponent<PlatformCharacter2>().onGround;
        }

        //set new camera position
        Vector3 newPos = m_targetPos;

        newPos.x = targetPos.x;

        // While airborne, height only follows downward from the last ground height, so jumps do
        // not lift the camera but falls are tracked.
        if (onGround)
        {
            newPos.y = targetPos.y;
            m_lastGroundPos = targetPos.y;
        }
        else
        {
            newPos.y = Mathf.Min(m_lastGroundPos, targetPos.y);
        }

        // Integrates the spring, then pulls velocity toward the sampled target velocity with a
        // half-life of m_springTimeToDamp50. A frame as long as the half-life keeps half the
        // current velocity.
        m_targetPos = m_targetPos + (m_vel * Time.deltaTime);

        m_vel += (newPos - m_targetPos) * m_springForce * Time.deltaTime;
        m_vel = Vector3.Lerp(m_targetVel, m_vel, Mathf.Pow(0.5f, Time.deltaTime / m_springTimeToDamp50));

        Vector3 lookAt = m_targetPos + m_targetOffset;

        //camera tracking position
        Vector3 cameraOffset = m_defaultLookDirection;
        // Without track nodes, the camera looks along its start direction from 7 units away.
        float distance = 7f;

        Quaternion trackOr;
        Vector3 trackPos;

        if (GetCameraTrack(m_targetPos.x, out trackOr, out trackPos))
        {
            Matrix4x4 mtx = Matrix4x4.TRS(Vector3.zero,
                trackOr,
                Vector3.one);

            cameraOffset = mtx.MultiplyVector(Vector3.forward);
            // With track nodes, the distance is the depth gap between the look point and the
            // interpolated node.
            distance = lookAt.z - trackPos.z;
        }
            
        Vector3 position = ConstrainToLevel(
            lookAt);

        m_zoom = Mathf.Lerp(m_zoom, m_targetZoom, 
            Time.deltaTime * m_zoomSpeed);

        // The level clamp moves only the camera position, while it still looks at the unclamped
        // point.
        transform.position = position + cameraOffset * -(distance * m_zoom);
        transform.LookAt(lookAt);

        // The blend runs while it has a direction, and the time is clamped to 0..1.
        if (m_overrideTransformDirection != 0f)
        {
            m_overrideTransformTime = Mathf.Clamp01(
                m_overrideTransformTime + Time.deltaTime * m_overrideTransformDirection);

            // When a reverse blend reaches zero, the override ends and the tracked pose is kept
            // for this frame.
            if (m_overrideTransformDirection < 0f && m_overrideTransformTime == 0f)
            {
                m_overrideTransformDirection = 0f;
                m_overrideTransformTime = 0f;
            }
            else
            {
                // Blends from the tracked pose toward the override pose with eased weight t.
                float t = Mathf.SmoothStep(0f, 1f, m_overrideTransformTime);

                transform.position = Vector3.Lerp(transform.position, m_overrideTransform, t);
                transform.rotation = Quaternion.Slerp(transform.rotation, m_overrideTransformR, t);
            }
        }

        //if old time has passed
        if (Time.time - m_oldTime > 0.01f)
        {
            // Re-samples the target velocity at most every 0.01 seconds. Each axis is clamped to
            // m_maxDampVel, and z is zeroed so the spring never drives depth. Moving 0.5 units in
            // 0.02 seconds gives 25, which is then clamped.
            m_targetVel = (newPos - m_groundPosOld) / (Time.time - m_oldTime);
            m_targetVel.x = Mathf.Clamp(m_targetVel.x, -m_maxDampVel, m_maxDampVel);
            m_targetVel.y = Mathf.Clamp(m_targetVel.y, -m_maxDampVel, m_maxDampVel);

            m_targetVel.z = 0f;

            m_oldTime = Time.time;
            m_groundPosOld = newPos;
        }
    }

    /// <summary>
    /// A transform sets the pose to blend toward at the given rate. Null reverses an active blend
    /// at the same rate, and otherwise has no effect.
    /// </summary>
    public void SetOverride(Transform overrideTransform, float speed)
    {
        if (overrideTransform)
        {
            m_overrideTransform = overrideTransform.position;
            m_overrideTransformR = overrideTransform.rotation;

            m_overrideTransformDirection = speed;
        }
        else if (m_overrideTransformTime > 0f)
        {
            m_overrideTransformDirection = -speed;
        }
    }
}
