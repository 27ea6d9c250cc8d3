/*
 * A contestant's result in a show's round, as a ContestantPanel shows it.
 */
using UnityEngine;

public class ShowInfo
{
    public class ContestantInfoData
    {
        public string Name { get; set; } = string.Empty;
        public float RoundTime { get; set; }
        public Color Colour { get; set; }
        public Texture Portrait { get; set; }
        public bool IsKO { get; set; }
        public bool IsQualified { get; set; }
    }
}
