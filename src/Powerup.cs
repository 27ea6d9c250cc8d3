/*
 * Drives one powerup instance. Setup looks up its tuning data by m_dataId, puts it on the game or
 * UI layer and, in game, spawns its particle effects. TriggerPower starts an optional button
 * cooldown, lets PowerupEvent subscribers veto the start, plays effects and sound, and for timed
 * powerups schedules StopPower after the duration. StopPower and Cooldown also run from Invoke
 * timers and reset the active and cooling flags. Value and SecondaryValue read as 1.0 while
 * inactive, which leaves a multiplier unchanged.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
	/// <summary>
	/// Handlers get the type, whether the power is starting, and both data values; a false return
	/// on start cancels the trigger.
	/// </summary>
	public delegate bool OnPowerupTriggered(PowerupType t, bool start, float v, float v2);
	
	public event OnPowerupTriggered PowerupEvent;
	
	[SerializeField] string m_dataId;
	PowerupDataBank.PowerupData m_data;
	public Transform m_effectLocator;
	public GameObject m_effectPrefab;
	public GameObject m_persistentEffectPrefab;
	[SerializeField] string m_iconName;
	GameObject m_effect;
	GameObject m_persistentEffect;
	bool m_isActive;
	bool m_isCoolingDown;
	
	public Material IconMaterial
	{
		get
		{
			if(m_iconName.Length > 0)
			{
				// Loads the material from Resources on every access; an empty name gives null.
				return Resources.Load(m_iconName) as Material;
			}
			return null;
		}
	}
	
	public void OnDestroy()
	{
		// Cancels pending StopPower and Cooldown timers so they do not fire after destruction.
		CancelInvoke();
	}
	
	public void Setup(bool ingame)
	{
		m_data = PowerupDataBank.Instance.FindPowerup(m_dataId);
		if(m_data == null)
		{
			Debug.LogError(string.Format("Failed to get powerup data '{0}'", m_dataId), this);
			// Falls back to an empty record so later reads still have an object; its type and mode
			// are eNone.
			m_data = new PowerupDataBank.PowerupData();
		}
		
		SetLayerRecursively(transform, LayerMask.NameToLayer(ingame ? "Default" : "UI"));
		
		if(ingame)
		{
			CreateEffects();
		}
		
		// Untimed powerups count as active from setup, and timed ones stay inactive until
		// triggered.
		m_isActive = !(m_data.ActiveMode == PowerActiveMode.eTimed);
	}
	
	public bool CheckType(PowerupType t)
	{
		return m_data.Type == t;
	}
	
	public bool CheckActiveMode(PowerActiveMode m)
	{
		return m_data.ActiveMode == m;
	}
	
	public float Value
	{
		get { return m_isActive ? m_data.Value : 1.0f; }
	}
	
	public float SecondaryValue
	{
		get { return m_isActive ? m_data.SecondaryValue : 1.0f; }
	}
	
	public bool IsActive
	{
		get { return m_isActive; }
		set { m_isActive = value; }
	}
	
	public bool IsCoolingDown
	{
		get { return m_isCoolingDown; }
	}
	
	public bool TriggerPower()
	{
		// Places the effect at the locator's local pose and parents it to this powerup.
		return TriggerPower(m_effectLocator.localPosition, m_effectLocator.localRotation, true);
	}
	
	public bool TriggerPower(Vector3 p, Quaternion r, bool attachToParent = false)
	{
		// The cooldown timer restarts on each trigger and is already running even if a subscriber
		// then vetoes the start.
		if(m_data.ButtonCooldown > 0)
		{
			CancelInvoke("Cooldown");
			Invoke("Cooldown", m_data.ButtonCooldown);
			m_isCoolingDown = true;
		}
		
		// Powerups in mode eNone never notify subscribers.
		if(PowerupEvent != null && m_data.ActiveMode != PowerActiveMode.eNone)
		{
			if(!PowerupEvent(m_data.Type, true, m_data.Value, m_data.SecondaryValue))
			{
				return false;
			}
		}
		
		if(m_effect != null)
		{
			// Without a parent, local pose equals world pose, so p and r then act as world values.
			m_effect.transform.parent = attachToParent ? transform : null;
			m_effect.transform.localPosition = p;
			m_effect.transform.localRotation = r;
			m_effect.transform.localScale = Vector3.one;
			PlayEffect(m_effect, true);
		}
		
		if(audio)
		{
			audio.Play();
		}
		
		// Retriggering a timed powerup restarts its duration timer rather than stacking it.
		if(m_data.ActiveMode == PowerActiveMode.eTimed && m_data.Duration > 0)
		{
			CancelInvoke("StopPower");
			Invoke("StopPower", m_data.Duration);
		}
		
		m_isActive = true;
		return true;
	}
	
	public void StopPower()
	{
		CancelInvoke("StopPower");
		
		if(PowerupEvent != null && m_data.ActiveMode != PowerActiveMode.eNone)
		{
			PowerupEvent(m_data.Type, false, m_data.Value, m_data.SecondaryValue);
		}
		
		if(m_effect != null)
		{
			PlayEffect(m_effect, false);
		}
		
		if(audio)
		{
			audio.Stop();
		}
		
		m_isActive = false;
		
		// With no hats in the list, the persistent effect is stopped as well.
		if(ItemDataBank.Instance.CurrentHat.Count == 0 && m_persistentEffectPrefab != null)
		{
			PlayEffect(m_persistentEffect, false);
		}
	}
	
	public void Cooldown()
	{
		CancelInvoke("Cooldown");
		
		// The HUD powerup button is re-enabled only when a hat list exists and is non-empty.
		if(ItemDataBank.Instance.CurrentHat != null && ItemDataBank.Instance.CurrentHat.Count != 0)
		{
			MainHUD hud = StageStateMachine.Instance.HUD.GetComponent<MainHUD>();
			hud.EnablePowerupButton(true);
		}
		
		m_isActive = false;
		m_isCoolingDown = false;
	}
	
	void HideHat()
	{
		if(StageStateMachine.Instance.Character)
		{
			CharacterMoodData moodData = StageStateMachine.Instance.Character.GetComponentInChildren<CharacterMoodData>();
			if(moodData)
			{
				moodData.SetShowHat(false);
			}
		}
	}
	
	void CreateEffects()
	{
		if(m_effectPrefab != null)
		{
			m_effect = CreateEffect(m_effectPrefab);
			PlayEffect(m_effect, false);
		}
		
		if(m_persistentEffectPrefab != null)
		{
			m_persistentEffect = CreateEffect(m_persistentEffectPrefab);
			// The persistent effect starts playing at once only when a hat is present.
			PlayEffect(m_persistentEffect, ItemDataBank.Instance.CurrentHat.Count > 0);
		}
	}
	
	/// <summary>
	/// Walks the hierarchy depth first so every child gets the chosen layer.
	/// </summary>
	void SetLayerRecursively(Transform parent, int layer)
	{
		parent.gameObject.layer = layer;
		foreach(Transform child in parent)
		{
			SetLayerRecursively(child, layer);
		}
	}
	
	GameObject CreateEffect(GameObject effectFab)
	{
		GameObject effect = Instantiate(effectFab) as GameObject;
		effect.transform.parent = transform;
		effect.transform.localPosition = m_effectLocator.localPosition;
		effect.transform.localRotation = m_effectLocator.localRotation;
		effect.transform.localScale = Vector3.one;
		return effect;
	}
	
	void PlayEffect(GameObject effectObj, bool play)
	{
		ParticleSystem[] systems = effectObj.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
		{
			if(play)
			{
				system.Play();
			}
			else
			{
				system.Stop();
			}
		}
	}
}
