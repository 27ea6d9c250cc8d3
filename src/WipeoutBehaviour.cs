/*
 * Runs the player's wipeout state. On entry it ragdolls the character, records the wipeout for
 * scoring, halves the score penalty and shuts down any hat powerup. While the replay plays,
 * LateUpdate steers the replay's play speed toward a scrub target. It also routes mouse or touch
 * input to StartTouch, MoveTouch and EndTouch, which split touches between scrubbing a clock strip
 * at the bottom of the screen and rotating the camera. timeTouchId, camTouchId and timeTarget are
 * shared by these handlers, with -1 meaning unset. StartScreenshot and EndScreenshot bracket a
 * pause that suspends input and scrubbing.
 */
using System;
using UnityEngine;

public class WipeoutBehaviour : StateBehaviour
{			
	/// <summary>
	/// True while the user has taken over the replay clock; ResumeFromReplayPause and EndScreenshot
	/// check it before restoring normal play speed.
	/// </summary>
	bool m_scrubMode;
	DebugInfo m_debugInfo;
	ReplayScreen m_ReplayScreen;
	Vector2 camTouchPos;
	int timeTouchId = -1;
	/// <summary>
	/// Replay position in seconds that LateUpdate drives toward; a negative value means there is no
	/// target, so the replay runs at its own speed.
	/// </summary>
	float timeTarget = -1;
	int camTouchId = -1;
	bool m_waitingForScreenshot;

    public WipeoutBehaviour ()
    {
    }

	public override void EnterState()
	{	
		m_scrubMode = false;
		m_debugInfo = FindObjectOfType(typeof(DebugInfo)) as DebugInfo;
		PlayerSounds playerSounds = Controller.GetComponent<PlayerSounds>();
		// While a replay is loading, the wipeout sound, the ragdoll message, the LevelScores
		// wipeout and the penalty halving are skipped, so a loaded replay does not count against
		// the round.
		if(playerSounds && !GameManager.Instance.LoadingReplay)
			playerSounds.Wipeout();
		m_Ragdoll.Ragdoll(true,1.0f);
		m_Animator.Stop();

		if(!GameManager.Instance.LoadingReplay)
		{
			m_Ragdoll.SendMessage("EnterWipeoutState", SendMessageOptions.DontRequireReceiver);	
		
			LevelScores.Instance.Wipeout(StageStateMachine.Instance.ObstacleIndex);
		
			// Each wipeout halves the penalty multiplier, e.g. 1.0 to 0.5 to 0.25; LevelScores sets it
			// back to 1.0 when an obstacle is finished.
			StageStateMachine.Instance.m_scorePenalty /= 2.0f;
		}
	
		if (Controller.HatPowerup != null)
		{
			// Cooldown runs first, clearing the active and cooling flags and possibly re-enabling
			// the HUD button; StopPower then sends the end event and stops the effects.
			Controller.HatPowerup.Cooldown();
			Controller.HatPowerup.StopPower();
			
			//Set to default again.
			RagdollBlend.SetGhostIgnoreLayerCollision( false );


			// Turns the powerup button off again after Cooldown may have enabled it, so it stays
			// off during the wipeout.
			if(ItemDataBank.Instance.CurrentHat.Count > 0)
			{
				MainHUD hud = StageStateMachine.Instance.HUD.GetComponent<MainHUD>();
				hud.EnablePowerupButton(false);
			}
		}
	}	

	public override void ExitState()
	{
		base.ExitState();
	}

	public override void OnStrongPhysicsHit()
	{
	}
	
	public override void OnWeakPhysicsHit(int direction,int height)
	{
	}

	//Returns 0..1 fraction of where on the screen the clock is (clamped within)
	float ConvertScreenXToFraction(float x)
	{
		// The strip is offset from screen centre and scales with height; e.g. on 1920x1080, min is
		// 517.2 and max is 1359.6, so x 938.4 maps to 0.5, and points outside the strip fall
		// outside 0..1.
		float min = Screen.width/2 - Screen.height*0.41f;
		float max = Screen.width/2 + Screen.height*0.37f;
		
		return (x-min) / (max-min);		
	}
	
	//Convert screen X position to time seek
	float ConvertScreenXToScrubTime(float x)
	{
		Replay replay = m_Platformer.GetComponent<Replay>();
		// Seekable time ends 3.3 s before the replay's end but spans at least 0.5 s; in a 10 s
		// replay, fraction 0.5 seeks to 3.35 s.
		return Mathf.Clamp01(ConvertScreenXToFraction(x))*Mathf.Max(0.5f,replay.ReplayLength-3.3f);		
	}

	 public void ResumeFromReplayPause()
	{
		// Does nothing unless the user is scrubbing; otherwise it restores half-speed playback and
		// normal time scale.
		if(m_scrubMode)
		{
			m_scrubMode = false;
			
			timeTouchId = -1;
			timeTarget = -1;
			Replay replay = m_Platformer.GetComponent<Replay>();
			replay.PlaySpeed = 0.5f;
			m_debugInfo.gameTimeScale = 1.0f;

			if(m_ReplayScreen)
			{
				m_ReplayScreen.ShowPlayButton(false);
			}
		}
	}
	
	bool StartTouch(int touchId, Vector2 pos)
	{
		bool checkForCameraPinch = true;
		// Unity screen y grows upward, so this is the bottom quarter, e.g. below 270 px on a 1080
		// px screen; touches there but outside the clock strip are ignored.
		if(pos.y < Screen.height*2/8)
		{
			if(ConvertScreenXToFraction(pos.x) >= 0 && ConvertScreenXToFraction(pos.x) <= 1)
			{
				if(!m_ReplayScreen)
				{
					m_ReplayScreen =  FindObjectOfType(typeof(ReplayScreen)) as ReplayScreen;			
				}
				if(m_ReplayScreen)
				{
					m_ReplayScreen.ShowPlayButton(true);
				}

				// Claims this touch for scrubbing and seeks at once; pinch zoom stays off until
				// EndTouch releases the touch.
				m_scrubMode = true;
				timeTouchId = touchId;
				m_debugInfo.gameTimeScale = 1.0f;
				timeTarget = ConvertScreenXToScrubTime(pos.x);

				CameraZoomPinch cameraPinch = Camera.main.GetComponent<CameraZoomPinch>();					

				if(cameraPinch)
				{
					cameraPinch.enablePinch = false;
				}		

				
				return false;
			}
		}
		else
		{
			// Any touch above the strip becomes the camera drag touch, replacing an earlier one.
			camTouchId = touchId;
			camTouchPos = pos;

			CameraZoomPinch cameraPinch = Camera.main.GetComponent<CameraZoomPinch>();					
			if( cameraPinch )
			{
				cameraPinch.enablePinch &= checkForCameraPinch;
			}
		}
		
		return false;
	}
	
	void MoveTouch(int touchId, Vector2 newPos)
	{
		if(touchId == timeTouchId && m_scrubMode)
		{
			timeTarget = ConvertScreenXToScrubTime(newPos.x);					
		}
		
		if(touchId == camTouchId)
		{
			CameraZoomPinch cameraPinch = Camera.main.GetComponent<CameraZoomPinch>();			
			CameraController controller = Camera.main.GetComponent<CameraController>();
			if(controller)
			{
				if(!cameraPinch || !cameraPinch.isPinching)
				{
					// The drag delta is scaled by screen height, so the same swipe fraction turns
					// the camera equally at any resolution; rotation is skipped while pinching.
					controller.RotateCamera((newPos-camTouchPos)/Screen.height);
				}
				// Updated even while pinching, so rotation resumes from the current finger
				// position without a jump.
				camTouchPos = newPos;
			}
		}
	}
	
	void EndTouch(int touchId)
	{
		if(touchId == timeTouchId)
		{			
			timeTouchId = -1;

			CameraZoomPinch cameraPinch = Camera.main.GetComponent<CameraZoomPinch>();					

			if(cameraPinch)
			{
				// Pinch zoom returns only when the scrub touch ends, matching the disable in
				// StartTouch.
				cameraPinch.enablePinch = true;
			}
		}
			
		if(camTouchId == touchId) camTouchId = -1;
	}
	
	void OnSkipWipeoutPressed()
	{
		if(Replay.Playing)
		{	
			Replay replay = m_Platformer.GetComponent<Replay>();
			// Folds the debug time scale into the play speed before resetting the scale, keeping
			// the replay's effective speed; disabling the behaviour then stops LateUpdate.
			replay.PlaySpeed *= m_debugInfo.gameTimeScale;
		}
		
		m_debugInfo.gameTimeScale = 1.0f;
		enabled = false;		
	}
		
	void Line(float x, float y, float x1, float y1)
	{
		Camera cam = Camera.main;
		// Screen points are projected at depth 0.5 in front of the camera so Debug.DrawLine can
		// draw them in world space.
		Vector3 pos = cam.ScreenToWorldPoint(new Vector3(x,y,0.5f));
		Vector3 pos2 = cam.ScreenToWorldPoint(new Vector3(x1,y1,0.5f));
		Debug.DrawLine(pos,pos2,Color.white);
	}
	
	public void StartScreenshot()
	{
		// Only the first call freezes the replay and releases held touches; repeated calls just
		// keep the flag set.
		if(!m_waitingForScreenshot)
		{
			Replay replay = m_Platformer.GetComponent<Replay>();
			replay.PlaySpeed = 0.0f;
			if(camTouchId >= 0)
				EndTouch(camTouchId);
			if(timeTouchId >= 0)
				EndTouch(timeTouchId);
			timeTarget = -1;
		}
		m_waitingForScreenshot = true;
	}
	
	public void EndScreenshot()
	{
		if(m_waitingForScreenshot)
		{
			Replay replay = m_Platformer.GetComponent<Replay>();
			// In scrub mode the replay stays at zero speed until the user resumes; otherwise
			// half-speed playback restarts.
			if(!m_scrubMode)
				replay.PlaySpeed = 0.5f;
		}
		m_waitingForScreenshot = false;
	}

	void LateUpdate()
	{
		// While a screenshot is pending, no scrubbing, input or wipeout check runs this frame.
		if(m_waitingForScreenshot) return;
		
		// handle touches
		if(Replay.Playing)
		{
			if(timeTarget >= 0)
			{
				Replay replay = m_Platformer.GetComponent<Replay>();
				float time = replay.Position;
				const float timeConversionSpeed = 10;
				// Speed is proportional to the remaining gap, so the replay eases into the target;
				// e.g. target 3.0 s at position 2.5 s gives speed 5. Within 0.002 s of the target
				// the speed is below 0.02 and is set to zero.
				replay.PlaySpeed = (timeTarget-time)*timeConversionSpeed;
				if(Mathf.Abs(replay.PlaySpeed) < 0.02f) // if close to desired time, then stop
					replay.PlaySpeed = 0.0f;
			}
			
			// Without multitouch, the mouse acts as touch id 0.
			if(!Input.multiTouchEnabled)
			{
				if(Input.GetMouseButtonDown(0))
				{
					if(StartTouch(0,Input.mousePosition))
						return;
				}
				else if(Input.GetMouseButton(0))
				{
					MoveTouch(0,Input.mousePosition);
				}
				else if(Input.GetMouseButtonUp(0))
				{
					EndTouch(0);
				}
			}
			else
			{
				// Touches are dispatched by phase, and fingerId keeps the scrub and camera touches
				// apart.
				foreach (Touch touch in Input.touches)
				{
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
					{
						EndTouch(touch.fingerId);
					}
					else if (touch.phase == TouchPhase.Moved)
					{
						MoveTouch(touch.fingerId, touch.position);
					}
					else if (touch.phase == TouchPhase.Began) 
					{
						if(StartTouch(touch.fingerId, touch.position))
							return;
					}
				}			
			}
		}
		
		// check wipeout trigger again and if triggered, we can exit.
		CheckForOutOfWorldWipeout();
	}
}
