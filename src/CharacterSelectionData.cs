/*
 * A selectable character's data; its attributes hold the star ratings that CharacterStats shows.
 */
using UnityEngine;

[System.Serializable]
public class CharacterAttributes
{
    public float m_speedRating;
    public float m_agilityRating;
    public float m_staminaRating;
}

[System.Serializable]
public class CharacterSelectionData
{
    public CharacterAttributes m_attributes = new CharacterAttributes();
}
