/*
 * Holds Inspector-assigned sprites and audio clips in a MonoBehaviour singleton, and resolves card
 * art by grade, number and suit, plus trophy and bonus-box art loaded from asset bundles by name.
 * Card getters take a 1-based grade, number and suit and subtract one to index their arrays. The
 * other sprite getters index their arrays directly from 0. Trophy getters derive a sprite name
 * from the level and load it through SaResourcesLoader.
 */
using Ixberex;
using UnityEngine;
using FenvoVan;
using System;
using FenvoVan.ConfigHub;

public class ResMgr : TMonoSingleton<ResMgr> {

    /// <summary>
    /// Art for one card grade. Getters index m_cardGradeInfos by grade minus 1 rather than by the
    /// grade field, so the array order must follow grades starting at 1.
    /// </summary>
    [System.Serializable]
    public class CardGradeInfo
    {
        public int grade;
        public Sprite spriteCardFrontBG;
        public Sprite[] spriteCardNormalNumber;
        public Sprite[] spriteCardLargeNumber;
        public Sprite[] spriteCardNormalMainSuit;
        public Sprite[] spriteCardLargeMainSuit;
        public Sprite[] spriteCardNormalThumbnailSuit;
        public Sprite[] spriteCardLargeThumbnailSuit;
        public Sprite[] spriteCardRedHead;
        public Sprite[] spriteCardBlackHead;
        public Sprite spriteUnlockedPreview;
    }

    [SerializeField]
    CardGradeInfo[] m_cardGradeInfos;

    [SerializeField]
    Sprite[] m_spriteBackgroundThumbnails;
    [SerializeField]
    Sprite[] m_spriteCardbackThumbnails;
    [SerializeField]
    Sprite[] m_spriteWinAnimationThumbnails;
    [SerializeField]
    Sprite[] m_spriteMedalSmallIcon;
    [SerializeField]
    Sprite[] m_spriteStarBoxButton;
    [SerializeField]
    Sprite[] m_spriteGameRewardIcons;
    [SerializeField]
    Sprite m_spriteCoin;
    [SerializeField]
    AudioClip m_audioKnock;
    [SerializeField]
    AudioClip m_audioCoinin;
    [SerializeField]
    AudioClip m_audioClickButton;

    public AudioClip GetSoundKnock()
    {
        return m_audioKnock;
    }

    public AudioClip GetSoundCoinin()
    {
        return m_audioCoinin;
    }

    public AudioClip GetSoundClickButton()
    {
        return m_audioClickButton;
    }

    /// <summary>
    /// Grade and number are both 1-based: grade 1 with number 1 reads element 0 of grade 0's normal
    /// or large number array.
    /// </summary>
    public Sprite GetCardNumberSprite(int nNumber, ConstData.eCardSuit eSuit,int grade, bool bLarge)
    {
        if (bLarge)
        {
             return m_cardGradeInfos[grade-1].spriteCardLargeNumber[nNumber-1];
        }
        else
        {
            return m_cardGradeInfos[grade-1].spriteCardNormalNumber[nNumber-1];
        }
    }

    public Sprite GetCardMainSuitSprite(int nNumber, ConstData.eCardSuit eSuit,int grade, bool bLarge)
    {
        // Numbers from 11 upward use head art, but only if the grade's red head array is
        // non-empty; otherwise they fall through to the suit sprite. The head index is number
        // minus 11, so 12 gives element 1, and suit parity picks the array.
        if (nNumber > 10 &&m_cardGradeInfos[grade-1].spriteCardRedHead.Length>0)
        {
            if ((int)eSuit % 2 == 0)
            {//黑色
                return m_cardGradeInfos[grade-1].spriteCardBlackHead[nNumber - 11];
            }
            else
            {// 红色
                return m_cardGradeInfos[grade-1].spriteCardRedHead[nNumber - 11];
            }
          
        }
        else
        {
            // Suit enum values act as 1-based indices: suit value 1 reads element 0.
            if (bLarge)
            {
                return m_cardGradeInfos[grade-1].spriteCardLargeMainSuit[(int)eSuit - 1];
            }
            else
            {
                return m_cardGradeInfos[grade-1].spriteCardNormalMainSuit[(int)eSuit - 1];
            }
        }
    }

    public Sprite GetCardThumbnailSuitSprite(int nNumber, ConstData.eCardSuit eSuit,int grade, bool bLarge)
    {
        if (bLarge)
        {
            return m_cardGradeInfos[grade-1].spriteCardLargeThumbnailSuit[(int)eSuit - 1];
        }
        else
        {
            return m_cardGradeInfos[grade-1].spriteCardNormalThumbnailSuit[(int)eSuit - 1];
        }
    }

    public Sprite GetCardFrontBGSprite(int grade)
    {
        return m_cardGradeInfos[grade-1].spriteCardFrontBG;
    }

    public Sprite GetCardFrontUnlockedPreviewSprite(int grade)
    {
        return m_cardGradeInfos[grade-1].spriteUnlockedPreview;
    }

    /// <summary>
    /// Indexed directly from 0, unlike the card getters.
    /// </summary>
    public Sprite GetBackgroundThumbnail(int bgIndex)
    {
        return m_spriteBackgroundThumbnails[bgIndex];
    }

    public Sprite GetCardBackThumbnail(int bgIndex)
    {
        return m_spriteCardbackThumbnails[bgIndex];
    }

    public Sprite GetWinAnimationThumbnail(int index)
    {
        return m_spriteWinAnimationThumbnails[index];
    }

    public Sprite GetMedalSmallSprite(int nIndex)
    {
        return m_spriteMedalSmallIcon[nIndex];
    }

    /// <summary>
    /// Element 1 when finished, element 0 otherwise.
    /// </summary>
    public Sprite GetStarBoxButtonSprite(bool bFinish)
    {
        if (bFinish)
        {
            return m_spriteStarBoxButton[1];
        }
        else
        {
            return m_spriteStarBoxButton[0];
        }
    }

    /// <summary>
    /// Clamps the level to 1 through 208, then folds levels above 52 back into 1 through 52, so
    /// icon names repeat every 52 levels. For example, 60 gives level_trophy_b8, 104 gives b52, and
    /// 300 is clamped to 208 and gives b52.
    /// </summary>
    public Sprite GetTrophyIconByLevel(int nLevel)
    {
        if (nLevel > 52 * 4)
        {
            nLevel = 52 * 4;
        }
        if (nLevel <= 0)
        {
            nLevel = 1;
        }
        else if (nLevel > 52)
        {
            nLevel %= 52;
            if (nLevel == 0)
            {
                nLevel = 52;
            }
        }
        string nKey = "level_trophy_b" + nLevel;
        return SaResourcesLoader.GetInstance().LoadAsset<Sprite>(SaConst.kAssetBundleLevelTrophyIcons, nKey);
    }

    /// <summary>
    /// Returns null for levels up to 52. Above that, the position is level mod 4, with 0 becoming
    /// 4. The frame is level / 52, lowered by one on exact multiples of 52. So 60 gives
    /// TrophyBase_4_1, 104 also gives TrophyBase_4_1, and 105 gives TrophyBase_1_2; levels are not
    /// clamped here.
    /// </summary>
    public Sprite GetTrophyBaseByLevel(int nLevel)
    {
        if (nLevel <= 52)
        {
            return null;
        }

        int nPosition = nLevel % 4;
        if (nPosition == 0)
        {
            nPosition = 4;
        }
        int nFrame = nLevel / 52;
        if (nLevel % 52 == 0)
        {
            nFrame--;
        }

        string strKey = "TrophyBase_" + nPosition + "_" + nFrame;
        return SaResourcesLoader.GetInstance().LoadAsset<Sprite>(SaConst.kAssetBundleLevelTrophyIcons, strKey);
    }

    /// <summary>
    /// Play deals use element 0; any other deal type uses element 2 when bToday is set, otherwise
    /// element 1.
    /// </summary>
    public Sprite GetGameRewardIcon(DealType type, bool bToday = false)
    {
        if (type == DealType.Play)
        {
            return m_spriteGameRewardIcons[0];
        }
        else
        {
            if (bToday)
            {
                return m_spriteGameRewardIcons[2];
            }
            return m_spriteGameRewardIcons[1];
        }
    }

    /// <summary>
    /// Takes the last element, so the exp icon must stay at the end of m_spriteGameRewardIcons.
    /// </summary>
    public Sprite GetExpIcon()
    {
        return m_spriteGameRewardIcons[m_spriteGameRewardIcons.Length - 1];
    }

    public Sprite GetCoinIcon()
    {
        return m_spriteCoin;
    }

    /// <summary>
    /// Loaded by name from the bonus box bundle on each call; the prefab getter below uses the same
    /// bundle.
    /// </summary>
    public Sprite GetBonusBoxSprite(string spriteName)
    {
        return SaResourcesLoader.GetInstance().LoadAsset<Sprite>(SaConst.kAssetBundleBonusBox, spriteName);
    }

    public GameObject GetBonusBoxPrefab(string prefabName)
    {
        return SaResourcesLoader.GetInstance().LoadAsset<GameObject>(SaConst.kAssetBundleBonusBox, prefabName);
    }
}
