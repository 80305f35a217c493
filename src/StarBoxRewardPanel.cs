/*
 * Plays a bonus-chest reward. Start blocks other UI input, spawns and starts the chest, spends the
 * star cost and counts one more opened box. When the chest reports its coin amount, input is
 * unblocked and the claim button appears. Claiming closes the panel, and the coins are added in
 * OnDestroy.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

public class StarBoxRewardPanel : MonoBehaviour
{

    [SerializeField]
    private Button m_buttonClaim;

    private GameObject m_goBonusBox;

    private Animator m_animatorBox;

    /// <summary>
    /// Stays 0 until the chest callback runs, so a destroy before that adds 0 coins.
    /// </summary>
    private int m_nAddCoin;

    // Use this for initialization
    void Start()
    {
        UIMgr.Current.TriggerBlockPanel(true);
        // 资源启动时加载实例化
        m_goBonusBox = Instantiate(TMonoSingleton<ResMgr>.S.GetBonusBoxPrefab("BonusChest")) as GameObject;
        m_goBonusBox.transform.SetParent(transform, false);
        m_animatorBox = m_goBonusBox.GetComponent<Animator>();
        m_animatorBox.Play("BonusChestGameStart");
        m_animatorBox.gameObject.GetComponent<BonusChestBehaviour>()
            .SetShowOverCallBack((nAddCoin) =>
            {
                m_nAddCoin = nAddCoin;
                onShowRewardOver();
            });

        m_buttonClaim.onClick.AddListener(onClickClaim);

        // Hidden until onShowRewardOver, so claiming cannot happen before the reward amount is
        // known.
        m_buttonClaim.gameObject.SetActive(false);
        TSingleton<PlayerStorageMgr>.S.starCount -= TMonoSingleton<DataManager>.S.GetStarBoxOpenStar();
        TSingleton<PlayerStorageMgr>.S.openStarBoxCount += 1;
    }

    void OnDestroy()
    {
        TMonoSingleton<DataManager>.S.AddCoin(m_nAddCoin);
    }

    // 显示奖励的回调
    void onShowRewardOver()
    {
        UIMgr.Current.TriggerBlockPanel(false);
        m_buttonClaim.gameObject.SetActive(true);
        m_animatorBox.Play("BonusChestWaiting");
    }

    void onClickClaim()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIPanel(eUIClassName.StarBoxRewardPanel);
    }
}
