/*
 * Holds the game's state across screens: the user's data, currencies, the character, level and
 * show being played, and the other games to promote. SaveGame writes the user data, currencies
 * and hat counts with PlayerPrefs, and Awake reads them back, keeping the current values where
 * nothing was saved. Its object also holds the round's LevelScoreValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single GameManager is found by type and shared. Its save keys all start with "Game.", except
/// hat counts, which use "Hat." plus the hat's reference, as in Hat.hat_cowboy.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Serializable]
    public class UserData
    {
        [SerializeField]
        private bool m_isLeftyControls;
        public int m_successiveGiftCollect;
        /// <summary>
        /// Saved as the string of its ToBinary value and read back with FromBinary.
        /// </summary>
        public DateTime m_giftTime2;

        public bool IsLeftyControls
        {
            get { return m_isLeftyControls; }
            set { m_isLeftyControls = value; }
        }
    }

    /// <summary>
    /// Field names match the entries Scenes.Game passes for m_moreGames.
    /// </summary>
    [Serializable]
    public class MoreGamesData
    {
        public string name = string.Empty;
        public string descr = string.Empty;
        public string icon = string.Empty;
        public string url = string.Empty;
    }

    private const string c_keyPrefix = "Game.";
    private const string c_hatPrefix = "Hat.";

    public UserData m_userData = new UserData();

    [SerializeField]
    private List<MoreGamesData> m_moreGames = new List<MoreGamesData>();
    [SerializeField]
    private int m_softCurrency;
    [SerializeField]
    private int m_hardCurrency;

    private static GameManager s_instance;

    /// <summary>
    /// Searches by type once and caches the result; under Unity's ==, a destroyed cached manager
    /// counts as null, so the next read searches again.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return s_instance;
        }
    }

    public List<MoreGamesData> MoreGames
    {
        get { return m_moreGames; }
    }

    public CharacterSelectionData CurrentCharacter { get; set; }
    public LevelData CurrentLevel { get; set; }
    public ShowData CurrentShow { get; set; }
    public bool HasWipedOutThisShow { get; set; }
    public bool IsTutorial { get; set; }
    public bool LoadingReplay { get; set; }

    /// <summary>
    /// Each read takes the current value as its default, so with no saved keys the inspector values
    /// stay. Lefty controls are stored as 1 or 0, and any non-zero value reads as true.
    /// </summary>
    private void Awake()
    {
        m_userData.IsLeftyControls = PlayerPrefs.GetInt(c_keyPrefix + "LeftyControls", m_userData.IsLeftyControls ? 1 : 0) != 0;
        m_userData.m_successiveGiftCollect = PlayerPrefs.GetInt(c_keyPrefix + "SuccessiveGiftCollect", m_userData.m_successiveGiftCollect);
        // With nothing saved, the default DateTime gives ToBinary 0, stored as "0", and
        // FromBinary(0) returns that default again; a stored string that is not a whole number
        // makes long.Parse throw.
        m_userData.m_giftTime2 = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(c_keyPrefix + "GiftTime", m_userData.m_giftTime2.ToBinary().ToString())));
        m_softCurrency = PlayerPrefs.GetInt(c_keyPrefix + "SoftCurrency", m_softCurrency);
        m_hardCurrency = PlayerPrefs.GetInt(c_keyPrefix + "HardCurrency", m_hardCurrency);

        // Hat counts load only if an ItemDataBank can be found when Awake runs, which is why
        // Scenes.Game adds it first.
        if (ItemDataBank.Instance != null)
        {
            foreach (ItemDataBank.ShopItem hat in ItemDataBank.Instance.Hats)
            {
                hat.Count = PlayerPrefs.GetInt(c_hatPrefix + hat.Reference, hat.Count);
            }
        }
    }

    /// <summary>
    /// No limit is applied here: a negative amount lowers the balance and can take it below zero.
    /// </summary>
    public void IncrementSoftCurrency(int amount)
    {
        m_softCurrency += amount;
    }

    public void IncrementHardCurrency(int amount)
    {
        m_hardCurrency += amount;
    }

    /// <summary>
    /// Writes the same keys Awake reads, then PlayerPrefs.Save writes them out.
    /// </summary>
    public void SaveGame()
    {
        PlayerPrefs.SetInt(c_keyPrefix + "LeftyControls", m_userData.IsLeftyControls ? 1 : 0);
        PlayerPrefs.SetInt(c_keyPrefix + "SuccessiveGiftCollect", m_userData.m_successiveGiftCollect);
        PlayerPrefs.SetString(c_keyPrefix + "GiftTime", m_userData.m_giftTime2.ToBinary().ToString());
        PlayerPrefs.SetInt(c_keyPrefix + "SoftCurrency", m_softCurrency);
        PlayerPrefs.SetInt(c_keyPrefix + "HardCurrency", m_hardCurrency);

        if (ItemDataBank.Instance != null)
        {
            foreach (ItemDataBank.ShopItem hat in ItemDataBank.Instance.Hats)
            {
                PlayerPrefs.SetInt(c_hatPrefix + hat.Reference, hat.Count);
            }
        }

        PlayerPrefs.Save();
    }
}
