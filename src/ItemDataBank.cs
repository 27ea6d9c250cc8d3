/*
 * Holds the shop's hats. Each ShopItem is a hat by name with how many the user holds and the most
 * that may be held. CurrentHat is the item of the hat being worn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDataBank : MonoBehaviour
{
    [System.Serializable]
    public class ShopItem
    {
        [SerializeField]
        private string m_reference = string.Empty;
        [SerializeField]
        private int m_count;
        [SerializeField]
        private int m_maxCount;

        public string Reference
        {
            get { return m_reference; }
        }

        public int Count
        {
            get { return m_count; }
            set { m_count = value; }
        }

        public int MaxCount
        {
            get { return m_maxCount; }
        }
    }

    [SerializeField]
    private List<ShopItem> m_hats = new List<ShopItem>();
    [SerializeField]
    private string m_currentHat = string.Empty;

    private static ItemDataBank s_instance;

    public static ItemDataBank Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(ItemDataBank)) as ItemDataBank;
            }
            return s_instance;
        }
    }

    public List<ShopItem> Hats
    {
        get { return m_hats; }
    }

    public ShopItem CurrentHat
    {
        get { return GetHat(m_currentHat); }
    }

    /// <summary>
    /// Returns the hat with that name, or null when the bank holds none.
    /// </summary>
    public ShopItem GetHat(string name)
    {
        foreach (ShopItem hat in m_hats)
        {
            if (hat.Reference == name)
            {
                return hat;
            }
        }
        return null;
    }
}
