/*
 * Runs a once-per-open lucky-spin wheel that pays out a weighted random coin bonus. A single
 * button drives the spin through the WheelStatus states. The first press starts the speed-up, the
 * second picks the bonus and begins a slow-down that lands on that slot, and the third press after
 * the stop claims the coins and closes the panel. Update turns the wheel each frame from the
 * current state and lights lamps to follow its angle. DOTween tweens tagged kLampTweenerId run the
 * idle and win lamp animations, and OnDestroy kills them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class LuckySpinPanel : MonoBehaviour
{

    [SerializeField]
    private Button m_mainButton;
    [SerializeField]
    private Text[] m_allBonusTexts;
    [SerializeField]
    private Text m_buttonText;
    [SerializeField]
    private Text m_remainTimesText;
    [SerializeField]
    private GameObject m_wheelObject;

    [SerializeField]
    private Image[] m_allLampImages;
    [SerializeField]
    private Sprite[] m_allLampSprites;

    [SerializeField]
    private Image[] m_allBonusIcon;
    [SerializeField]
    private Text[] m_allBonusText;

    /// <summary>
    /// Coin amounts per wheel slot, in slot order; the slot index also sets the slow-down's target
    /// angle.
    /// </summary>
    private int[] m_bonusNum = new int[] { 50, 75, 100, 150, 200 };
    /// <summary>
    /// Relative chances for each slot in m_bonusNum, which must have the same length. They sum to
    /// 100, so for example 75 coins comes up 60 times in 100.
    /// </summary>
    private int[] m_weights = new int[] { 20, 60, 15, 3, 2 };

    /// <summary>
    /// Returns false once today's spin count reaches the configured daily maximum; below that, the
    /// answer comes from the ad manager's interstitial check for position 9.
    /// </summary>
    public static bool IsLuckySpinOn()
    {
        int todayCount = Ixberex.TSingleton<PlayerStorageMgr>.S.todayLuckySpinCount;
        int maxCount = SaGameConfig.Current.GetOneDayMaxLuckySpinCount();

        if (todayCount >= maxCount)
        {
            return false;
        }

        return Ixberex.TSingleton<ADMgr>.S.AskForAnInterstitial(9, false);
    }

    void Start()
    {
        m_mainButton.onClick.AddListener(OnMainButtonClicked);

        // Fills the slot labels by index, so m_allBonusTexts must not be longer than m_bonusNum.
        for (int bonusTextIndex = 0; bonusTextIndex != m_allBonusTexts.Length; bonusTextIndex++)
        {
            Text bonusText = m_allBonusTexts[bonusTextIndex];
            bonusText.text = m_bonusNum[bonusTextIndex].ToString();
        }

        m_mainButton.transform.localScale = Vector3.one;

        int maxCount = SaGameConfig.Current.GetOneDayMaxLuckySpinCount();
        int todayCount = Ixberex.TSingleton<PlayerStorageMgr>.S.todayLuckySpinCount;

        m_buttonText.text = I2.Loc.ScriptLocalization.Get("Spin Now");
        // Shows spins left over the daily max, for example 3 used of 5 gives "(2/5)".
        m_remainTimesText.text = "(" + (maxCount - todayCount) + "/" + maxCount + ")";

        int lastLampStatus = -1;
        int toValue = 2;
        // Idle lamp blink. The value runs from 0 to 2 each second and loops, so (int)val % 2 flips
        // once per half second. Even-indexed lamps take the lit sprite on status 0 and odd-indexed
        // ones on status 1. Frames where the status is unchanged are skipped so sprites are only
        // reassigned on a flip.
        DOTween.To((float val) =>
        {
            int lightStatus = ((int)val) % 2;
            if (lastLampStatus == lightStatus)
            {
                return;
            }

            if (val == toValue)
            {
                return;
            }

            lastLampStatus = lightStatus;

            for (int lampIndex = 0; lampIndex != m_allLampImages.Length; lampIndex++)
            {
                Image lampImage = m_allLampImages[lampIndex];
                if (lampIndex % 2 == lightStatus)
                {
                    // Lamps whose index is a multiple of 3 use sprites 2 and 0, the others use 3
                    // and 1. In every lamp routine, sprites 2 and 3 are the ones applied to the
                    // lamps being lit.
                    lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 2 : 3];
                }
                else
                {
                    lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 0 : 1];
                }
            }
        }, 0, toValue, 1.0f).SetEase(Ease.Linear).SetLoops(-1).SetId(kLampTweenerId);
    }

    enum WheelStatus
    {
        Prepare,
        SpeedUp,
        LoopRoating,
        SpeedDown,
        Stop,
    }

    void OnDestroy( )
    {
        CancelInvoke("AutoCloseSelf");
        DOTween.Kill(kLampTweenerId, false);
    }

    private const float wheelMaxSpeed = 180.0f;
    private const float speedUpDuration = 0.8f;

    private const string kLampTweenerId = "lampAnimation";

    /// <summary>
    /// Degrees per second used by Update during SpeedUp and LoopRoating. It is written by the
    /// speed-up tween and pinned to wheelMaxSpeed when that tween ends.
    /// </summary>
    private float m_wheelCurrentSpeed = 0.0f;
    private Quaternion m_wheelStopBeganRotation = Quaternion.identity;
    /// <summary>
    /// Signed rotation (negative) still to travel when the slow-down starts, measured from
    /// m_wheelStopBeganRotation.
    /// </summary>
    private float m_wheelStopNeededRotationAngle = 0.0f;
    private float m_wheelStopPassedTime = 0.0f;
    WheelStatus m_wheelStatus = WheelStatus.Prepare;

    /// <summary>
    /// Lamp index lit on the previous frame, so Update only reassigns sprites when the wheel
    /// crosses into a new lamp sector.
    /// </summary>
    private int m_lastLampLightIndex = -1;
    private int m_bonusIndex = -1;


    /// <summary>
    /// Builds a pool holding each slot index as many times as its weight, 100 entries with the
    /// current weights. It then draws one entry uniformly; the int Range excludes pool.Count, so
    /// every entry can be chosen.
    /// </summary>
    private int GetBonusIndex()
    {
        List<int> pool = new List<int>();

        for (int weightIndex = 0; weightIndex != m_weights.Length; weightIndex++)
        {
            int weightCount = m_weights[weightIndex];

            for (int iii = 0; iii != weightCount; iii++)
            {
                pool.Add(weightIndex);
            }
        }

        return pool[UnityEngine.Random.Range(0, pool.Count)];
    }

    void Update()
    {
        if (m_wheelStatus == WheelStatus.Prepare)
        {
            return;
        }

        if (m_wheelStatus == WheelStatus.Stop)
        {
            return;
        }

        if (m_wheelStatus == WheelStatus.SpeedUp || m_wheelStatus == WheelStatus.LoopRoating)
        {
            // Turns the wheel by speed times frame time about its own forward axis, so the spin is
            // frame-rate independent.
            this.m_wheelObject.transform.localRotation = Quaternion.AngleAxis(-m_wheelCurrentSpeed * Time.deltaTime, this.m_wheelObject.transform.forward) * this.m_wheelObject.transform.localRotation;
        }
        else if (m_wheelStatus == WheelStatus.SpeedDown)
        {
            // Constant deceleration from wheelMaxSpeed to zero over the needed angle. Since the
            // angle is negative, stopTime = 2·angle / -speed is positive. For example, -400° gives
            // 4.44 s and k ≈ 40.5. Then -180t + kt²/2 reaches exactly -400° at t = 4.44.
            float stopTime = 2.0f * m_wheelStopNeededRotationAngle / -wheelMaxSpeed;
            float k = wheelMaxSpeed / stopTime;

            m_wheelStopPassedTime += Time.deltaTime;

            float t = m_wheelStopPassedTime;

            float angle = -wheelMaxSpeed * t + (k * t * t) / 2.0f;

            // Snaps to the exact target on the last frame so overshoot from a large deltaTime
            // never shows. The state then becomes Stop, and later frames return early.
            if (m_wheelStopPassedTime >= stopTime)
            {
                angle = m_wheelStopNeededRotationAngle;
                WheelSpeedDownEnded();
            }

            // The angle is applied to the rotation captured at slow-down start, not to the
            // previous frame's rotation, so errors never accumulate.
            this.m_wheelObject.transform.localRotation = Quaternion.AngleAxis(angle, this.m_wheelObject.transform.forward) * this.m_wheelStopBeganRotation;
        }

        // Check Lamp
        // Get Current Rotation
        float rotEza = 360.0f - m_wheelObject.transform.localRotation.eulerAngles.z;

        // Check Lamp is Light
        int lampAngle = 360 / m_allLampImages.Length;
        // Converts the wheel angle into the nearest lamp index. With 24 lamps each sector is 15°
        // and 100° rounds to lamp 7. The +0.5 rounds to the nearest sector, and the modulo wraps
        // 360° back to 0.
        int doneIndex = (int)((rotEza / lampAngle + 0.5f) % m_allLampImages.Length);

        // Do Light
        if (m_lastLampLightIndex == doneIndex)
        {
            return;
        }

        m_lastLampLightIndex = doneIndex;

        for (int lampIndex = 0; lampIndex != m_allLampImages.Length; lampIndex++)
        {
            var lampImage = m_allLampImages[lampIndex];
            // Lights every sixth lamp starting from the current one, so a ring of evenly spaced
            // lights appears to travel with the wheel.
            if ((lampIndex - doneIndex) % 6 == 0) 
            {
                lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 2 : 3];
            }
            else
            {
                lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 0 : 1];
            }
        }
    }

    private void WheelPrepare()
    {
        // Stops the idle blink before setting every lamp to its lit sprite, so the blink cannot
        // overwrite them during the half-second pause before speed-up.
        DOTween.Kill(kLampTweenerId, false);

        for (int lampIndex = 0; lampIndex != m_allLampImages.Length; lampIndex++)
        {
            var lampImage = m_allLampImages[lampIndex];
            lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 2 : 3];
        }

        Invoke("WheelSpeedUpBegan", 0.5f);
    }

    private void WheelSpeedUpBegan()
    {
        // Ramps m_wheelCurrentSpeed from 0 to wheelMaxSpeed over speedUpDuration; Update reads
        // that speed every frame.
        DOTween.To(WheelSpeedUpUpdated, 0.0f, wheelMaxSpeed, speedUpDuration).SetEase(Ease.InCirc).OnComplete(WheelSpeedUpEnded);

        this.m_wheelStatus = WheelStatus.SpeedUp;
    }

    private void WheelSpeedUpUpdated(float speed)
    {
        m_wheelCurrentSpeed = speed;
    }

    private void WheelSpeedUpEnded()
    {
        m_wheelCurrentSpeed = wheelMaxSpeed;
        this.m_wheelStatus = WheelStatus.LoopRoating;

        m_buttonText.text = I2.Loc.ScriptLocalization.Get("Stop");
        m_mainButton.interactable = false;
        // Re-enables the button as a Stop button only after it has scaled back in. The press in
        // Prepare shrank it to zero and disabled it.
        m_mainButton.gameObject.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => { m_mainButton.interactable = true; }).SetEase(Ease.OutBack);
    }

    private void WheelSpeedDownBegan()
    {
        Quaternion currentQua = m_wheelObject.transform.localRotation;

        int index = m_bonusIndex;
        // Target rotation
        int bonusCount = m_bonusNum.Length;
        // Target angle for the slot, an equal share of the circle per bonus; slot 2 of 5 gives
        // 144°.
        float angle = (360.0f * index) / bonusCount;
        Quaternion targetQua = Quaternion.AngleAxis(angle, Vector3.forward) * Quaternion.identity;

        Vector3 fromDirection = currentQua * Vector3.up;
        Vector3 toDirection = targetQua * Vector3.up;

        // Reads both orientations as a heading of their up vector, so only the in-plane angle
        // around the wheel axis is compared.
        float fromAngle = Mathf.Atan2(fromDirection.x, fromDirection.y) * Mathf.Rad2Deg;
        float toAngle = Mathf.Atan2(toDirection.x, toDirection.y) * Mathf.Rad2Deg;
        float deltaAngle = Mathf.DeltaAngle(toAngle, fromAngle);

        // Forces the travel negative and at least half a turn. DeltaAngle gives −180..180, and the
        // two adjustments map it into −540..−180. That means between half a turn and a turn and a
        // half, so the slow-down lasts 2 to 6 seconds.
        if (deltaAngle > 0)
        {
            deltaAngle -= 360;
        }

        if (deltaAngle > -180)
        {
            deltaAngle -= 360; // Give it More loop
        }

        m_wheelStopBeganRotation = currentQua;
        m_wheelStopNeededRotationAngle = deltaAngle;

        m_wheelStopPassedTime = 0.0f;

        this.m_wheelStatus = WheelStatus.SpeedDown;
    }

    private void WheelSpeedDownEnded()
    {
        // Setting Stop first means Update stops moving the wheel from this frame on.
        this.m_wheelStatus = WheelStatus.Stop;

        m_buttonText.text = I2.Loc.ScriptLocalization.Get("Claim");

        m_mainButton.interactable = false;
        // The interstitial for position 9 is requested only once the Claim button has finished
        // scaling in.
        m_mainButton.gameObject.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => { m_mainButton.interactable = true; Ixberex.TSingleton<ADMgr>.S.ShowInterstitialAD(9); }).SetEase(Ease.OutBack);

        // Lamp Animation.
        int lastLampStatus = -1;
        // Win flash: the value runs from 0 to 6 over 2 s, so all lamps switch together between lit
        // and unlit on each whole number. The sweep starts when the flash ends.
        DOTween.To((float val) =>
        {
            int currentLampStatus = (1 - ((int)val) % 2);
            if (lastLampStatus == currentLampStatus)
            {
                return;
            }

            lastLampStatus = currentLampStatus;

            for (int lampIndex = 0; lampIndex != m_allLampImages.Length; lampIndex++)
            {
                Image lampImage = m_allLampImages[lampIndex];
                if (currentLampStatus == 0)
                {
                    lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 2 : 3];
                }
                else
                {
                    lampImage.sprite = m_allLampSprites[(lampIndex % 3 == 0) ? 0 : 1];
                }
            }
        }, 0, 6, 2.0f).SetEase(Ease.Linear).OnComplete(() => {
            LampDoWinAnimation();
        });

        // Bonus Text Animation
        DG.Tweening.Sequence seq = DOTween.Sequence();
        // Pulses the won slot's label between 1.0 and 1.2 scale forever. The index comes from
        // m_bonusIndex, so it must be set before the wheel stops.
        seq.Append(m_allBonusText[m_bonusIndex].transform.DOScale(new Vector3(1.2f, 1.2f, 1.0f), 0.6f));
        seq.Append(m_allBonusText[m_bonusIndex].transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.6f)).SetLoops(-1).PlayForward();

        // Grays every other slot's icon and label by the same index, so m_allBonusText must be at
        // least as long as m_allBonusIcon.
        for (int iconIndex = 0; iconIndex != m_allBonusIcon.Length; iconIndex++)
        {
            if (iconIndex != m_bonusIndex)
            {
                m_allBonusIcon[iconIndex].color = Color.gray;
                m_allBonusText[iconIndex].color = Color.gray;
            }
        }
    }

    private void LampDoWinAnimation( )
    {
        int length = m_allLampImages.Length;

        // The five lamps centred on lamp 0: the two before it, lamp 0 itself, and the two after
        // it.
        Image[] topLampSprites = new Image[]
        {
            m_allLampImages[length-2],
            m_allLampImages[length-1],
            m_allLampImages[0],
            m_allLampImages[1],
            m_allLampImages[2],
        };

        DOTween.To((float val) =>
        {
            // Maps 0..8 onto a back-and-forth sweep: 0,1,2,3,4 then 4,3,2,1. The loop restarts at
            // 0, so the light bounces across the five lamps. The centre lamp, topIndex 2, keeps
            // the sprite pair used for lamps whose index is a multiple of 3.
            int index = (int)(val <= 4.0f ? val : 9.0f - val);

            for (int topIndex = 0; topIndex != topLampSprites.Length; topIndex++)
            {
                Image lampImage = topLampSprites[topIndex];
                if (index == topIndex)
                {
                    lampImage.sprite = m_allLampSprites[(topIndex == 2) ? 2 : 3];
                }
                else
                {
                    lampImage.sprite = m_allLampSprites[(topIndex == 2) ? 0 : 1];
                }
            }
        }, 0, 8, 1.2f).SetEase(Ease.Linear).SetLoops(-1).SetDelay(0.2f).SetId(kLampTweenerId);
    }

    /// <summary>
    /// The button is non-interactable during speed-up and slow-down and is re-enabled only at the
    /// end of each. In practice, presses come in Prepare, then LoopRoating, then Stop, and the last
    /// one claims.
    /// </summary>
    private void OnMainButtonClicked()
    {
        if (m_wheelStatus == WheelStatus.Prepare)
        {
            m_remainTimesText.gameObject.SetActive(false);
            m_mainButton.interactable = false;
            m_mainButton.gameObject.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCirc);
            this.WheelPrepare();
        }
        else if (m_wheelStatus == WheelStatus.LoopRoating)
        {
            m_mainButton.interactable = false;
            m_mainButton.gameObject.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCirc);

            if (m_wheelStatus == WheelStatus.LoopRoating)
            {
                // The bonus is chosen at the moment Stop is pressed, and WheelSpeedDownBegan turns
                // the wheel to land on it.
                m_bonusIndex = GetBonusIndex();
                WheelSpeedDownBegan();
            }
        }
        else
        {
            m_mainButton.interactable = false;
            m_mainButton.gameObject.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCirc);

             // Coin Action
            int bonusCount = m_bonusNum[m_bonusIndex];

            GameObject obj = UIMgr.Current.GetOpenedUIPanelByName(Ixberex.eUIClassName.TopPanel);
            if (obj)
            {
                TopPanel topPanel = obj.GetComponent<TopPanel>();
                topPanel.AutoShowMenu(TopPanel.eAddType.COIN, bonusCount);

                // The daily spin count is only incremented when the top panel is open and receives
                // the coins.
                Ixberex.TSingleton<PlayerStorageMgr>.S.todayLuckySpinCount++;
            }

            // Closing is delayed so the coin display can play, and the block panel stops further
            // input meanwhile. AutoCloseSelf lifts the block when the panel closes.
            Invoke("AutoCloseSelf", 1.8f);

            UIMgr.Current.TriggerBlockPanel(true);
        }
    }

    private void AutoCloseSelf( )
    {
        UIMgr.Current.CloseUIPanel(Ixberex.eUIClassName.LuckySpinPanel, false);
        UIMgr.Current.TriggerBlockPanel(false);
    }

}
