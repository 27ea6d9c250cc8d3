/*
 * Buy-button variant holding a text sprite and two format strings; its SetShopItem does nothing.
 */
using UnityEngine;

public class CharacterSelectHatHCBuyButton : CharacterSelectBuyButton
{
    public SpriteText m_Text;
    public string Format;
    public string LocFormat;

    public override void SetShopItem(ItemDataBank.ShopItem si)
    {
    }
}
