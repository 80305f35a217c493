using System;
using Ixberex;
using UnityEngine;

/// <summary>
/// One cosmetic of the shop or the bag (a background, a card back, a card-face grade or a win
/// animation) with its state. index is the item's position in its DataManager list, which is also
/// the number its art and saved keys go by. Setting status saves it through DataManager.
/// </summary>
public class ShopItem
{
    /// <summary>
    /// Unavailable: a background or card back not owned yet. Locked: a card-face grade no card has
    /// reached. NewAvailable: a background or card back owned but not seen yet, or a win animation
    /// that can be bought. Normal: owned, not in use. Selected: in use.
    /// </summary>
    public enum ItemStatus
    {
        Unavailable,
        Locked,
        NewAvailable,
        Normal,
        Selected,
    }

    public enum ItemType
    {
        Background,
        CardBack,
        CardFace,
        WinAnimation,
    }

    public ItemType itemType;
    public int index;
    public int price;
    /// <summary>
    /// Backgrounds: the asset name in the game-background bundle. Card backs: the Resources path of
    /// the card back sprite.
    /// </summary>
    public string itemResourceName = string.Empty;

    private ItemStatus m_eStatus;
    private Sprite m_spriteResource;
    private Action<ShopItem> m_onStatusChanged;

    public ShopItem(ItemType type, int nIndex, Action<ShopItem> onStatusChanged)
    {
        itemType = type;
        index = nIndex;
        m_onStatusChanged = onStatusChanged;
    }

    public ItemStatus status
    {
        get { return m_eStatus; }
        set
        {
            m_eStatus = value;
            if (m_onStatusChanged != null)
            {
                m_onStatusChanged(this);
            }
        }
    }

    /// <summary>
    /// Sets the status as loaded from storage, without saving it again.
    /// </summary>
    internal void LoadStatus(ItemStatus eStatus)
    {
        m_eStatus = eStatus;
    }

    /// <summary>
    /// The small picture a cell of the shop or the bag shows for a background, card back or win
    /// animation.
    /// </summary>
    public Sprite itemThumbnailSprite
    {
        get
        {
            switch (itemType)
            {
                case ItemType.Background:
                    return TMonoSingleton<ResMgr>.S.GetBackgroundThumbnail(index);
                case ItemType.CardBack:
                    return TMonoSingleton<ResMgr>.S.GetCardBackThumbnail(index);
                default:
                    return TMonoSingleton<ResMgr>.S.GetWinAnimationThumbnail(index);
            }
        }
    }

    /// <summary>
    /// The item's full art, loaded once from Resources by itemResourceName.
    /// </summary>
    public Sprite itemResourceSprite
    {
        get
        {
            if (m_spriteResource == null && !string.IsNullOrEmpty(itemResourceName))
            {
                m_spriteResource = Resources.Load<Sprite>(itemResourceName);
            }
            return m_spriteResource;
        }
    }
}
