/*
 * Static helpers that turn a card number from 1 to 52 into a CardInfo and look up its sprites and
 * text colour through ResMgr. Grade and large-text settings come from DataManager and
 * PlayerStorageMgr at creation time.
 */
using UnityEngine;
using Ixberex;
using I2.Loc;

public class CardHelper
{
    public static CardInfo Num2CardInfo(int num)
    {
        // Numbers outside 1..52, including 0 and negatives, return null.
        if (1 <= num && 52 >= num)
        {
            CardInfo vCardInfo = new CardInfo();
            // Example: num 27 gives (26 % 13) + 1 = 1 as the rank and (26 / 13) + 1 = 3 as the
            // suit value; num 52 gives rank 13 and suit value 4.
            vCardInfo.cardNum = (num - 1) % 13 + 1;
            vCardInfo.cardSuit = (ConstData.eCardSuit)((num - 1) / 13 + 1);
            vCardInfo.cardGrade = TMonoSingleton<DataManager>.S.GetCardCurrentGrade(vCardInfo.cardNum, vCardInfo.cardSuit);
            vCardInfo.isLarge = TSingleton<PlayerStorageMgr>.S.isLargerTextCard;
            return vCardInfo;
        }
        else
        {
            return null;
        }
    }

    public static Sprite GetCardFrontBGSprite(CardInfo info)
    {
        return TMonoSingleton<ResMgr>.S.GetCardFrontBGSprite(info.cardGrade);
    }

    public static Sprite GetCardNumberSprite(CardInfo info)
    {
        return TMonoSingleton<ResMgr>.S.GetCardNumberSprite(info.cardNum, info.cardSuit, info.cardGrade, info.isLarge);
    }

    public static Color GetCardNumColor(CardInfo info)
    {
        // Any suit value outside the four named suits falls through to white.
        if (ConstData.eCardSuit.Spade == info.cardSuit || ConstData.eCardSuit.Club == info.cardSuit)
        {
            return Color.black;
        }
        else if (ConstData.eCardSuit.Heart == info.cardSuit || ConstData.eCardSuit.Diamond == info.cardSuit)
        {
            return Color.red;
        }
        else
        {
            return Color.white;
        }
    }

    public static Sprite GetCardSuitSprite(CardInfo info, bool isBigSuit)
    {
        // The big flag chooses the main suit sprite; otherwise the thumbnail sprite is used.
        if (isBigSuit)
        {
            return TMonoSingleton<ResMgr>.S.GetCardMainSuitSprite(info.cardNum, info.cardSuit, info.cardGrade, info.isLarge);
        }
        else
        {
            return TMonoSingleton<ResMgr>.S.GetCardThumbnailSuitSprite(info.cardNum, info.cardSuit, info.cardGrade, info.isLarge);
        }
    }
}
