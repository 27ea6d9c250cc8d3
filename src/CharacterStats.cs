/*
 * Updates the speed, agility and stamina star bars from the current character's ratings when the
 * selected character changes; nothing changes if no character is current.
 */
using UnityEngine;

public class CharacterStats : MonoBehaviour
{
    public CharacterStatsBar m_speedStats;
    public CharacterStatsBar m_agilityStats;
    public CharacterStatsBar m_staminaStats;

    public void OnCharacterChange()
    {
        CharacterSelectionData current = GameManager.Instance.CurrentCharacter;

        if (current != null)
        {
            CharacterAttributes attributes = current.m_attributes;

            // Ratings are offset by one, so a rating of 0 lights one star and a rating of 2 lights
            // three.
            m_speedStats.SetNumStars(1 + (int)attributes.m_speedRating);
            m_agilityStats.SetNumStars(1 + (int)attributes.m_agilityRating);
            m_staminaStats.SetNumStars(1 + (int)attributes.m_staminaRating);
        }
    }
}
