/*
 * Fills one contestant's result panel with background colour, truncated name, round time, a
 * best-time label, flag colour, portrait, and KO and qualified badges. Awake caches the two badge
 * sprites and their authored sizes, and Refresh shows or hides each badge by restoring that size
 * or shrinking it to zero. Set stores the data and refreshes at once, and Start refreshes again,
 * so the panel is drawn whether Set comes before or after Start. Until Set supplies a contestant,
 * Refresh does nothing.
 */
using UnityEngine;

public class ContestantPanel : MonoBehaviour
{
    int m_colourIndex;
    ShowInfo.ContestantInfoData m_contestant;
    bool m_showBest;
    PackedSprite m_koSprite;
    PackedSprite m_qualifiedSprite;
    Vector2 m_koSize;
    Vector2 m_qualifiedSize;

	private void Awake()
	{
        m_koSprite = this.transform.Find("infoPanel/KO").GetComponent<PackedSprite>();
        m_koSize = new Vector2(m_koSprite.width, m_koSprite.height);
		// Raises the KO badge material's render queue by one so it draws after items in its
		// original queue.
		m_koSprite.renderer.material.renderQueue = m_koSprite.renderer.material.renderQueue + 1;
        m_qualifiedSprite = this.transform.Find("infoPanel/Qualified").GetComponent<PackedSprite>();
        m_qualifiedSize = new Vector2(m_qualifiedSprite.width, m_qualifiedSprite.height);
	}

    private void Start()
    {
        Refresh();
    }

    void OnEnable()
    {
    }

	void Refresh()
	{
		if (m_contestant != null)
		{
			PackedSprite background = transform.Find("infoPanel/Background").GetComponent<PackedSprite>();
			// Also making the colour the sprite's default animation keeps it when the sprite falls
			// back to its default.
			background.defaultAnim = m_colourIndex;
			background.PlayAnim(m_colourIndex);

            Transform playerNameT = transform.Find("infoPanel/PlayerNameText");
            SpriteText playerNameText = playerNameT.GetComponent<SpriteText>();
            playerNameText.Text = Name.Truncate(m_contestant.Name);

            Transform playerTimeT = transform.Find("infoPanel/PlayerTime");
            SpriteText playerTimeText = playerTimeT.GetComponent<SpriteText>();
            // A time of zero or below shows as blank instead of a formatted time.
            playerTimeText.Text = m_contestant.RoundTime > 0 ? TimeUtils.GetTimeString(m_contestant.RoundTime) : string.Empty;

            Transform playerTimeBestT = transform.Find("infoPanel/PlayerTimeBest");
            SpriteText playerTimeBestText = playerTimeBestT.GetComponent<SpriteText>();
            playerTimeBestText.Text = m_showBest ? Language.Get("UI_SCORE_BEST_TIME") : string.Empty;

            Transform flagT = transform.Find("infoPanel/PlayerFlagLabelBLUE");

            // The flag child may be absent, so only this lookup is checked before use.
            if (flagT)
            {
                flagT.renderer.material.color = m_contestant.Colour;
            }

			Transform portraitT = transform.Find("infoPanel/PlayerIcon4");
			portraitT.renderer.material.mainTexture = m_contestant.Portrait;

			// A zero size hides a badge without deactivating it, and the size cached in Awake
			// brings it back on a later refresh.
			SetSize(m_koSprite, m_contestant.IsKO ? m_koSize : Vector2.zero);
			SetSize(m_qualifiedSprite, m_contestant.IsQualified ? m_qualifiedSize : Vector2.zero);
		}
	}

    private void SetSize(PackedSprite sprite, Vector2 size)
    {
        sprite.SetSize(size.x, size.y);
    }

	public void Set(int colourIndex, ShowInfo.ContestantInfoData contestant, bool showBest)
	{
		m_colourIndex = colourIndex;
		m_contestant = contestant;
        m_showBest = showBest;
		Refresh();
	}
}
