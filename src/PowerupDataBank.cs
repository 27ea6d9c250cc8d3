/*
 * Defines the powerup kinds and activation modes and holds the scene's list of PowerupData
 * records. Each record is a serialized set of tuning values: type, mode, value, secondary value,
 * duration and button cooldown. Powerup looks records up by ID through the lazily found singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public enum PowerupType
{
	eNone,
	eMagnetic,
	eBullet,
	eSnap,
	eSlowTime,
	eFreeze,
	eHat
};

public enum PowerActiveMode
{
	eNone, // power is always active
	eTimed,
	eSmoothDecay1
}

[AddComponentMenu("Powerups/PowerupDataBank")]
public class PowerupDataBank : MonoBehaviour, ISerializable
{
	private const string c_keyPrefix = "Powerups.";	

	[System.Serializable]
	public class PowerupData : ISerializable
	{
		[SerializeField] string m_id;
		[SerializeField] PowerupType m_type = PowerupType.eNone;
		[SerializeField] PowerActiveMode m_activeMode = PowerActiveMode.eNone;
		[SerializeField] float m_value;
		[SerializeField] float m_secondaryValue;
		[SerializeField] float m_duration;
		[SerializeField] float m_buttonCooldown;
		
		public string ID
		{
			get { return m_id; }
		}
		public PowerupType Type
		{
			get { return m_type; }
		}
		public PowerActiveMode ActiveMode 
		{
			get { return m_activeMode; }
		}
		public float Value 
		{
			get { return m_value; } 
		}
		public float SecondaryValue 
		{
			get { return m_secondaryValue; } 
		}
		public float Duration
		{
			get { return m_duration; }
		}
		public float ButtonCooldown
		{
			get { return m_buttonCooldown; }
		}

		public void Serialize(string _rootKey)
		{
			string key = _rootKey + m_id + ".";
			PlayerPrefs.SetInt(key + "Type", (int)m_type);
			PlayerPrefs.SetInt(key + "ActiveMode", (int)m_activeMode);
			PlayerPrefs.SetFloat(key + "Value", m_value);
			PlayerPrefs.SetFloat(key + "SecondaryValue", m_secondaryValue);
			PlayerPrefs.SetFloat(key + "Duration", m_duration);
			PlayerPrefs.SetFloat(key + "ButtonCooldown", m_buttonCooldown);
		}
		public void Deserialize(string _rootKey)
		{
			// Values never saved keep what the record holds.
			string key = _rootKey + m_id + ".";
			m_type = (PowerupType)PlayerPrefs.GetInt(key + "Type", (int)m_type);
			m_activeMode = (PowerActiveMode)PlayerPrefs.GetInt(key + "ActiveMode", (int)m_activeMode);
			m_value = PlayerPrefs.GetFloat(key + "Value", m_value);
			m_secondaryValue = PlayerPrefs.GetFloat(key + "SecondaryValue", m_secondaryValue);
			m_duration = PlayerPrefs.GetFloat(key + "Duration", m_duration);
			m_buttonCooldown = PlayerPrefs.GetFloat(key + "ButtonCooldown", m_buttonCooldown);
		}
	}
		
	[SerializeField] List<PowerupData> m_powerups;
	
	public List<PowerupData> Powerups
	{
		get { return m_powerups; }
	}
		
	/// <summary>
	/// A linear scan returns the first record with a matching ID, or null when none matches, so a
	/// duplicate ID after the first is never returned.
	/// </summary>
	public PowerupData FindPowerup(string _id)
	{
		foreach(PowerupData iPowerup in m_powerups)
		{
			if(iPowerup.ID == _id)
			{
				return iPowerup;
			}
		}
		return null;
	}
	
	// ISerializable
	
	public void Serialize(string _rootKey)
	{
		// intentionally without SecuredPlayerPrefs
		string key = _rootKey + c_keyPrefix;
		
		// Every record is handed the same key, the root key followed by Powerups.Data.
		foreach(PowerupData iPowerup in m_powerups)
		{
			iPowerup.Serialize(key+"Data.");
		}
	}
	
	public void Deserialize(string _rootKey)
	{
		string key = _rootKey + c_keyPrefix;

		foreach(PowerupData iPowerup in m_powerups)
		{
			iPowerup.Deserialize(key+"Data.");
		}
	}
	
	private static PowerupDataBank s_instance;
	static public PowerupDataBank Instance
	{
		get
		{
			// The found instance is cached and searched for again only while none is cached or the
			// cached one has been destroyed.
			if (s_instance==null)
			{
				s_instance = FindObjectOfType(typeof(PowerupDataBank)) as PowerupDataBank;
			}
			return s_instance;
		}
	}
}
