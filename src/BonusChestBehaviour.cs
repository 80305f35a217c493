using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/**
* This is the class for control the behaviour of bonus chest which appear when finish task_bonus
*/
public class BonusChestBehaviour : MonoBehaviour {
	[SerializeField]
	Text[] m_textRewardName;
	[SerializeField]
	Image[] m_imageRewardIcon;
	[SerializeField]
	Text[] m_textRewardValue;

    //the coin for one open chest bonus
    private int m_nAddCoin;

    //the call back function that show reward over
    private System.Action<int> showRewardOverCallBack;

    //set the call back function
    public void SetShowOverCallBack(System.Action<int> callback)
    {
        showRewardOverCallBack = callback;
    }

    //the function that call when show over, used in show reward animation
    public void onShowRewardOver()
    {
        if (showRewardOverCallBack != null)
        {
            showRewardOverCallBack(m_nAddCoin);
        }
    }
	/*chest reward management
	*reward 1st,2nd : coin
	*When starbox has new skin to give,
	*reward 3rd : new skin
	*reward 3rd : coin
	*/
	void Start()
	{
		bool willGetSkin = DataManager.S.GetStarBoxWillGetItem();
		// Random.Range with ints excludes the max, so one chest gives 10 to 19 coins in total.
		m_nAddCoin = Random.Range(10, 20);
		int coinRewardTypeNum = 3;

		if (willGetSkin)
		{
			ShopItem tRewardSkin = DataManager.S.GeneratorNewBagItemBonus();
			if (tRewardSkin != null)
			{
				string tSkinTheme = string.Empty;
				m_imageRewardIcon[2].sprite = tRewardSkin.itemThumbnailSprite;
				m_imageRewardIcon[2].SetNativeSize();
				if (tRewardSkin.itemType == ShopItem.ItemType.Background)
				{
					tSkinTheme = "Backgrounds";
				}
				else if (tRewardSkin.itemType == ShopItem.ItemType.CardBack)
				{
					tSkinTheme = "CardBack";
				}
				m_textRewardValue[2].text = string.Empty;
				m_textRewardName[2].text = I2.Loc.ScriptLocalization.Get(tSkinTheme);
				// The skin takes the third slot, so only two slots get coins. If no skin is
				// generated, all three slots stay coins.
				coinRewardTypeNum = 2;
			}
		}

		// Every coin slot starts at 3, so each shows at least +3.
		int[] m_rewardCoins = new int[coinRewardTypeNum];
		for (int i = 0; i != coinRewardTypeNum; i++)
		{
			m_rewardCoins[i] = 3;
		}

        //random distribute m_nAddCoin
        for (int i = 0; i != m_nAddCoin - 3 * coinRewardTypeNum; i++)
        {
            int tCoinIndex = Random.Range(0, coinRewardTypeNum);
            m_rewardCoins[tCoinIndex]++;
        }

        for (int i = 0; i != coinRewardTypeNum; i++)
        {
            m_textRewardName[i].text = I2.Loc.ScriptLocalization.Get("coins");
            m_textRewardValue[i].text = "+" + m_rewardCoins[i];
        }
	}
}
