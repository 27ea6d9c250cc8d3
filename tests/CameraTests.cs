/*
 * These tests check the camera scripts of a built round. The orbiting CameraController, the
 * PlatformerCamera that follows the player along course nodes, camera animation, fog during
 * rendering and scrolling water UVs are each covered. Every test starts from the stage that
 * Scenes.Round builds in the constructor. It sets positions, components or private fields, and
 * then steps frames with Frames. Results are compared with Near, in some tests with a tolerance.
 * Orbit switches the PlatformerCamera off so that only the controller moves the camera.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Play
{
    /// <summary>
    /// Captures RenderSettings.fog at the moment its camera is about to render, so the test can see
    /// fog state inside the render and not just after the frame.
    /// </summary>
    class FogProbe : MonoBehaviour
    {
        public bool fogWhileRendering;

        void OnPreRender()
        {
            fogWhileRendering = RenderSettings.fog;
        }
    }

    // Built after the base class has emptied the scene.
    readonly Scenes.Stage st;

    public CameraTests()
    {
        st = Scenes.Round();
    }

    Vector3 CameraPosition
    {
        get { return st.Camera.transform.position; }
    }

    /// <summary>
    /// Disabling PlatformerCamera first keeps the two camera scripts from both moving the same
    /// transform. The controller is then given the player as its target.
    /// </summary>
    CameraController Orbit()
    {
        st.Camera.GetComponent<PlatformerCamera>().enabled = false;
        CameraController orbit = st.Camera.GetComponent<CameraController>();
        orbit.SetTarget(st.Player);
        return orbit;
    }

    [Fact]
    public void AlphaSortIsOnTheCameraAfterAwake()
    {
        // Nothing steps a frame here, so the sort mode must already be set by Awake while the
        // round is built.
        Assert.Equal(TransparencySortMode.Orthographic, st.Camera.GetComponent<Camera>().transparencySortMode);
    }

    [Fact]
    public void CameraAnimationCrossfadesToTheClipAndReturnsIt()
    {
        CameraAnimation animation = st.Camera.GetComponent<CameraAnimation>();
        // PlayIntroAnim returns the clip it started, and the intro clip is 2 seconds long.
        Assert.Equal(2f, animation.PlayIntroAnim().length);
        Assert.True(st.Camera.animation.IsPlaying("CamIntro"));
        Assert.Equal("CamOutro", animation.PlayOutroAnim().name);
        // After the outro crossfade begins, the intro is no longer reported as playing, with no
        // frame stepped in between.
        Assert.False(st.Camera.animation.IsPlaying("CamIntro"));
    }

    [Fact]
    public void ControllerPlacesTheCameraBehindTheTargetAndFollowsIt()
    {
        Orbit();
        // With the player at the origin, the camera sits at the offset (1.5, 1.7, -10). Moving the
        // player to x 5 shifts it to (6.5, 1.7, -10) within one frame, and the camera still faces
        // straight down +z.
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
        st.Player.transform.position = new Vector3(5f, 0f, 0f);
        Frames(1);
        Near(new Vector3(6.5f, 1.7f, -10f), CameraPosition);
        Near(Vector3.forward, st.Camera.transform.forward);
    }

    [Fact]
    public void ControllerClampsOnlyHeightAndLooksAtTheUnclampedPoint()
    {
        // The bounds span y from 0 to 5. A player at (50, 10, 0) would put the camera at y 11.7,
        // which is clamped to 5, while x stays at 51.5 although it lies outside the bounds. The
        // forward vector is (0, 6.7, 10) normalized, which is the direction from (51.5, 5, -10) to
        // the unclamped point (51.5, 11.7, 0).
        Host.Set(Orbit(), new { m_levelBounds = new Rect(-10f, 0f, 20f, 5f) });
        st.Player.transform.position = new Vector3(50f, 10f, 0f);
        Frames(1);
        Near(new Vector3(51.5f, 5f, -10f), CameraPosition);
        Near(new Vector3(0f, 6.7f, 10f).normalized, st.Camera.transform.forward);
    }

    [Fact]
    public void ControllerRotationIsClampedAndWrapped()
    {
        CameraController orbit = Orbit();
        orbit.RotateCamera(new Vector2(0f, -10f / 90f));
        orbit.RotateCamera(new Vector2(1f, 0.5f));
        Frames(1);
        // Euler angles are compared with a 0.05 tolerance after each pair of inputs. The second,
        // larger input must end at pitch 70 and yaw 20.
        Near(new Vector3(35f, 340f, 0f), st.Camera.transform.rotation.eulerAngles, 0.05f);
        orbit.RotateCamera(new Vector2(-3f, 2f));
        Frames(1);
        Near(new Vector3(70f, 20f, 0f), st.Camera.transform.rotation.eulerAngles, 0.05f);
    }

    [Fact]
    public void ControllerStandsStillWithoutTimeOrTarget()
    {
        CameraController orbit = Orbit();
        Frames(1);
        // Both the debug time scale and Time.timeScale go to zero. Even though the player moves,
        // the camera must not.
        st.Debug.gameTimeScale = Time.timeScale = 0f;
        st.Player.transform.position = new Vector3(5f, 0f, 0f);
        Frames(1);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
        // Both scales are restored before the target is cleared, so this half checks only the
        // missing target.
        st.Debug.gameTimeScale = Time.timeScale = 1f;
        orbit.SetTarget(null);
        Frames(1);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
        Assert.Null(orbit.GetTarget());
    }

    [Fact]
    public void ControllerDebugDrawsTheCrossesAndBounds()
    {
        Host.Set(Orbit(), new { m_debugDraw = true });
        Frames(1);
        // The stub Debug.DrawLine writes "DrawLine" to the console. Splitting the captured log on
        // that word yields one more piece than there are calls, so this expects exactly 10 lines.
        Assert.Equal(10, Log.ToString().Split("DrawLine").Length - 1);
    }

    [Fact]
    public void FogIsOnOnlyWhileItsCameraRenders()
    {
        FogProbe probe = st.Camera.AddComponent<FogProbe>();
        // A second camera named "GUI Camera" gets its own probe, so fog can be checked per camera
        // in the same frame.
        FogProbe guiProbe = new GameObject("GUI Camera", typeof(Camera), typeof(FogProbe)).GetComponent<FogProbe>();
        Frames(1);
        Assert.True(probe.fogWhileRendering);
        Assert.False(guiProbe.fogWhileRendering);
        // After the frame, fog is off again, so it is on only while the main camera renders.
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void PlatformerCameraFollowsAlongTheInterpolatedTrack()
    {
        st.Player.transform.position = new Vector3(20f, 0f, 0f);
        Frames(300);
        float pitch = 5f * Mathf.Deg2Rad;
        // After 300 frames, the camera sits 12 units from the player's point plus the offset,
        // pitched 5 degrees up. With sin 5° about 0.087, that is roughly (21.5, 2.75, -11.95).
        Near(new Vector3(21.5f, 1.7f + 12f * (float)System.Math.Sin(pitch), -12f * (float)System.Math.Cos(pitch)), CameraPosition, 0.05f);
    }

    [Fact]
    public void PlatformerCameraWithoutNodesLooksAlongItsStartDirectionFromSevenUnits()
    {
        // An empty node array sends the camera to its fallback of the start direction at 7 units,
        // giving z -7.
        Host.Set(Object.FindObjectOfType(typeof(CourseDescriptor)), new { m_inGameCameraNodes = new Transform[0] });
        Frames(2);
        Near(new Vector3(1.5f, 1.7f, -7f), CameraPosition);
    }

    [Fact]
    public void PlatformerCameraWithoutACourseUsesTheSameFallback()
    {
        // Removing the whole course descriptor must give the same z -7 as the empty node list.
        Object.Destroy(Object.FindObjectOfType(typeof(CourseDescriptor)));
        Frames(2);
        Near(new Vector3(1.5f, 1.7f, -7f), CameraPosition);
    }

    [Fact]
    public void PlatformerCameraFollowsHeightOnlyOnTheGround()
    {
        st.Player.transform.position = new Vector3(0f, 4f, 0f);
        Frames(200);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition, 0.05f);
        // Setting onGround on PlatformCharacter alone leaves the camera at y 1.7. Only when
        // PlatformCharacter2 is on the ground does the camera rise to 4 + 1.7 = 5.7.
        st.Player.GetComponent<PlatformCharacter>().onGround = true;
        st.Player.AddComponent<PlatformCharacter2>();
        Frames(200);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition, 0.05f);
        st.Player.GetComponent<PlatformCharacter2>().onGround = true;
        Frames(200);
        Near(new Vector3(1.5f, 5.7f, -10f), CameraPosition, 0.05f);
    }

    [Fact]
    public void PlatformerCameraZoomEasesToTheClampedTarget()
    {
        PlatformerCamera camera = st.Camera.GetComponent<PlatformerCamera>();
        camera.SetZoom(0.5f);
        Frames(1);
        // One frame after SetZoom(0.5), the distance is 10 × (1 − 0.5 × 0.024) = 9.88, which is
        // 2.4% of the way toward the target of 5.
        Near(new Vector3(1.5f, 1.7f, -10f * (1f - 0.5f * 0.024f)), CameraPosition);
        Frames(400);
        Near(new Vector3(1.5f, 1.7f, -5f), CameraPosition);
        // A zoom of 3 ends at distance 10, the same as at the start, so the target is clamped.
        camera.SetZoom(3f);
        Frames(600);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
    }

    [Fact]
    public void OverrideTriggerBlendsTheMainCameraToItsNodeAndBack()
    {
        st.Override.SendMessage("OnTriggerEnter", st.Ragdoll.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
        Frames(10);
        // Ten frames into the blend, x lies strictly between the start of 1.5 and the node's 30.
        Assert.InRange(CameraPosition.x, 1.6f, 29.9f);
        Frames(20);
        Near(new Vector3(30f, 10f, -20f), CameraPosition);
        // Clearing the override with 2 as the second argument blends back to the default pose
        // within 30 frames.
        st.Camera.GetComponent<PlatformerCamera>().SetOverride(null, 2f);
        Frames(30);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
    }

    [Fact]
    public void BlendFromStartsAtThePoseAndEndsAfterASecond()
    {
        st.Camera.GetComponent<PlatformerCamera>().SetBlendFrom(new Vector3(0f, 20f, 0f), Quaternion.Euler(90f, 0f, 0f));
        Frames(1);
        // The first frame after SetBlendFrom leaves the camera at the given pose. After 51 frames,
        // it has reached the follow pose and the forward vector.
        Near(new Vector3(0f, 20f, 0f), CameraPosition, 0.05f);
        Frames(50);
        Near(new Vector3(1.5f, 1.7f, -10f), CameraPosition);
        Near(Vector3.forward, st.Camera.transform.forward);
    }

    [Fact]
    public void ScrollUVAdvancesWhileShownAndKeepsCountingWhileHidden()
    {
        Material water = st.Water.GetComponent<Renderer>().material;
        Frames(10);
        // The offset grows by 0.01 a frame in x, so 10 shown frames give 0.1.
        Assert.Equal(0.1f, water.GetTextureOffset("_MainTex").x, 4);
        st.Water.GetComponent<Renderer>().enabled = false;
        Frames(10);
        Assert.Equal(0.1f, water.GetTextureOffset("_MainTex").x, 4);
        st.Water.GetComponent<Renderer>().enabled = true;
        Frames(1);
        // Hidden frames leave the offset unchanged, but the count runs on. On the next shown
        // frame, x jumps to 21 × 0.01 = 0.21 and y to 21 × 0.005 = 0.105.
        Assert.Equal(0.21f, water.GetTextureOffset("_MainTex").x, 4);
        Assert.Equal(0.105f, water.GetTextureOffset("_MainTex").y, 4);
    }
}
