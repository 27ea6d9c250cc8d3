/*
 * A show: its rounds, each with the other contestants' results.
 */
using System.Collections.Generic;

[System.Serializable]
public class ShowData
{
    [System.Serializable]
    public class RoundResults
    {
        public ERoundType m_type;
        public List<ShowInfo.ContestantInfoData> m_contestants = new List<ShowInfo.ContestantInfoData>();
    }

    public List<RoundResults> m_rounds = new List<RoundResults>();

    /// <summary>
    /// The player's place with the given time: 1 + the contestants with a time below it in the
    /// show's rounds of that type. roundFound tells whether the show holds such a round.
    /// </summary>
    public int GetPlayerRankForRound(float time, ERoundType roundType, ref bool roundFound)
    {
        int rank = 1;
        roundFound = false;
        foreach (RoundResults round in m_rounds)
        {
            if (round.m_type == roundType)
            {
                roundFound = true;
                foreach (ShowInfo.ContestantInfoData contestant in round.m_contestants)
                {
                    if (contestant.RoundTime > 0f && contestant.RoundTime < time)
                    {
                        ++rank;
                    }
                }
            }
        }
        return rank;
    }
}
