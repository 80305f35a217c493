/*
 * Makes one playing card respond to mouse or first-touch input. The player can drag a face-up card
 * together with every card linked after it through nextCard. On release the card tries a dest pile
 * first, then a table column, and otherwise goes back to where it was. A successful placement goes
 * through SetStatus, which moves the card between GameManager's shared lists (tableLists,
 * pileList, transList, destLists), turns up a face-down card left on top of a column, and
 * positions the card through SetPos. Flips and moves run as coroutines that raise
 * eventFlipFinished and eventMoveFinished when they end.
 */
using DG.Tweening;
using Ixberex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SydaTia.Game;

public class Card : MonoBehaviour
{
    public SpriteRenderer cardSR;
    public GameObject frontGO;
    public SpriteRenderer numSR;
    public SpriteRenderer suitSR1;
    public SpriteRenderer suitSR2;
    public Collider2D cardCollider;
    public GameObject flipGO;
    [HideInInspector]
    public int cardColumn = -1;
    /// <summary>
    /// GetSelfAndNextCards follows this link until it reaches null, so dragging or placing this
    /// card carries every linked card with it.
    /// </summary>
    public Card nextCard;
    public CardInfo cardInfo;
    [HideInInspector]
    public CardStatus cardStatus;
    [HideInInspector]
    public bool isFront;
    /// <summary>
    /// Last target given to SetPos; a failed drop sends cards back here, and an interrupted move
    /// jumps here.
    /// </summary>
    private Vector3 oldPos = Vector3.zero;
    /// <summary>
    /// Local position at touch start, compared on release with the current position to tell a drag
    /// (more than 0.1) from a tap.
    /// </summary>
    private Vector3 beginPos = Vector3.zero;
    /// <summary>
    /// World position of the previous move sample; Vector3.zero means there is no sample yet, so
    /// the first move only records a position.
    /// </summary>
    private Vector3 lastMousePosition = Vector3.zero;
    /// <summary>
    /// Committed sorting order; temporary raises made with realSet false leave it unchanged, so it
    /// can be restored afterwards.
    /// </summary>
    private int oldOrder;
    /// <summary>
    /// Base order while a card is dragged or animating; the index in the run is added so later
    /// cards draw above earlier ones.
    /// </summary>
    public const int DRAG_ORDER = 53;
    private const float FLIP_ANIM_TIME = 0.2f;
    /// <summary>
    /// Scales with game speed: at TimeScale 2 a flip takes 0.2 / 2 = 0.1 seconds.
    /// </summary>
    public float flipAnimTime { get { return FLIP_ANIM_TIME / GameManager.Instance.TimeScale; } }

    /// <summary>
    /// Set only on the card that claimed the current touch; it gates move and release handling.
    /// </summary>
    private bool touchedThis;
    /// <summary>
    /// The running move animation, kept so SetPos can stop it before starting another.
    /// </summary>
    private Coroutine moveCoroutine;

    public event CardCallback eventMoveFinished;
    public event CardCallback eventFlipFinished;

    public int SortingOrder { get { return oldOrder; } }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While GameManager blocks touch, every card ignores input, including a drag already in
        // progress.
        if (!GameManager.Instance.CanHandleTouch)
        {
            return;
        }

        // Input is handled only when no dialog is open.
        if (UIDialog.GetPops() == 0)
        {
            // The editor reads mouse button 0; devices read only the first touch.
            if (UIMgr.Current.isEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    OnTouchBegan(true);
                }
                if (Input.GetMouseButton(0))
                {
                    OnTouchMoved(true);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    OnTouchEnded(true);
                }
            }
            else
            {
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTouchBegan(false);
                }
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    OnTouchMoved(false);
                }
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    OnTouchEnded(false);
                }
                // A cancelled touch is handled like a release, so the drag state is reset and the
                // cards are placed or returned.
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    OnTouchEnded(false);
                }
            }
        }
    }

    private void OnTouchBegan(bool isEditor)
    {
        var pos = isEditor ? Input.mousePosition : new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
        // A raycast with a zero direction returns the collider under the point; every Card runs
        // this, and only the one whose own collider is hit claims the touch.
        var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, Mathf.Infinity);
        // Face-down cards and touches made while touchTimer is still positive are ignored.
        touchedThis = isFront && hit.collider == cardCollider && GameManager.Instance.touchTimer <= 0;
        beginPos = this.transform.localPosition;
    }

    private void OnTouchMoved(bool isEditor)
    {
        if (touchedThis)
        {
            var pos = isEditor ? Input.mousePosition : new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
            if (lastMousePosition != Vector3.zero)
            {
                // The world-space delta is divided by GameManager's scale to get a localPosition
                // change; with scale 0.5, a world move of 1 becomes 2.
                var dt = Camera.main.ScreenToWorldPoint(pos) - lastMousePosition;
                var list = GetSelfAndNextCards();
                var scaleX = GameManager.Instance.gameObject.transform.localScale.x;
                var scaleY = GameManager.Instance.gameObject.transform.localScale.y;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].transform.localPosition += new Vector3(dt.x / scaleX, dt.y / scaleY, dt.z);
                    // realSet false raises the run above other cards without overwriting oldOrder.
                    list[i].SetOrder(DRAG_ORDER + i, false);
                }
            }
            lastMousePosition = Camera.main.ScreenToWorldPoint(pos);
        }
    }

    private void OnTouchEnded(bool isEditor)
    {
        if (touchedThis)
        {
            touchedThis = false;
            lastMousePosition = Vector3.zero;
            var list = GetSelfAndNextCards();
            for (int i = 0; i < list.Count; i++)
            {
                var card = list[i];
                // Restores each card's committed order, which is the one it had before the drag
                // raise.
                card.SetOrder(card.oldOrder, true);
            }

            var endPos = this.transform.localPosition;
            // A drag only accepts targets whose bounds overlap the card; a tap (checkIntersects
            // false) takes the first legal target anywhere.
            if (Vector3.Distance(beginPos, endPos) > 0.1f)
            {
                var isPlace = CheckPlaceDest(true);
                if (!isPlace)
                {
                    isPlace = CheckPlaceTable(true);
                    if (!isPlace)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            var card = list[i];
                            // A failed drag animates back to oldPos, with i keeping the run
                            // stacked during the move.
                            card.SetPos(card.oldPos, true, i);
                        }
                    }
                }
            }
            else
            {
                var isPlace = CheckPlaceDest(false);
                if (!isPlace)
                {
                    isPlace = CheckPlaceTable(false);
                    if (!isPlace)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            var card = list[i];
                            // A failed tap snaps back without animation and shakes the card.
                            card.SetPos(card.oldPos, false, i);
                        }
                        GameManager.Instance.DoShake(this.gameObject);
                    }
                }
            }
        }
    }

    public List<Card> GetSelfAndNextCards()
    {
        var list = new List<Card>();
        list.Add(this);
        var card = nextCard;
        while (card != null)
        {
            list.Add(card);
            card = card.nextCard;
        }
        return list;
    }

    /// <summary>
    /// Only a single card (no linked cards) can go to a dest pile; the destinations are tried in
    /// order, and the loop stops at the first that accepts.
    /// </summary>
    private bool CheckPlaceDest(bool checkIntersects)
    {
        var list = GetSelfAndNextCards();
        var isPlace = false;
        if (list.Count == 1)
        {
            for (int i = 0; i < GameManager.Instance.destTransforms.Length; i++)
            {
                var destTrans = GameManager.Instance.destTransforms[i];
                var destColl = destTrans.GetComponent<Collider2D>();
                // Each dest collider is switched on only for this test and switched off again
                // below, whether or not the card was placed.
                destColl.enabled = true;
                var flag = false;
                if (!checkIntersects || cardCollider.bounds.Intersects(destColl.bounds))
                {
                    var destList = GameManager.Instance.destLists[i];
                    if (destList.Count > 0)
                    {
                        var dest = destList[destList.Count - 1];
                        // Same suit and exactly one higher: on a 4 of a suit, only the 5 of that
                        // suit fits.
                        isPlace = cardInfo.cardSuit == dest.cardInfo.cardSuit && cardInfo.cardNum == dest.cardInfo.cardNum + 1;
                    }
                    else
                    {
                        // An empty dest pile accepts only cardNum 1.
                        isPlace = cardInfo.cardNum == 1;
                    }
                    if (isPlace)
                    {
                        // The step is recorded before SetStatus, so that SetStatus can attach any
                        // card it turns up to this newest step info.
                        GameManager.Instance.AddStepInfo(this, cardStatus, cardColumn, 10);
                        GameManager.Instance.HideHintImmediately();
                        SetStatus(CardStatus.Dest, i, 0);
                        flag = true;
                    }
                }
                destColl.enabled = false;
                if (flag)
                {
                    break;
                }
            }
        }
        return isPlace;
    }

    /// <summary>
    /// Tries each table column in order and moves the whole run onto the first that accepts it. The
    /// score recorded with the step depends on where the card came from: +5 from Trans, -15 from
    /// Dest, and 0 otherwise.
    /// </summary>
    private bool CheckPlaceTable(bool checkIntersects)
    {
        var list = GetSelfAndNextCards();
        var isPlace = false;
        var addScore = 0;
        if (cardStatus == CardStatus.Trans)
        {
            addScore = 5;
        }
        else if (cardStatus == CardStatus.Dest)
        {
            addScore = -15;
        }
        for (int i = 0; i < GameManager.Instance.tableLists.Length; i++)
        {
            var destList = GameManager.Instance.tableLists[i];
            if (destList.Count > 0)
            {
                var dest = destList[destList.Count - 1];
                // Skips this card's own column when the card is that column's top.
                if (dest != this)
                {
                    if (!checkIntersects || cardCollider.bounds.Intersects(dest.GetComponent<Collider2D>().bounds))
                    {
                        // The column top must be one higher and a different color; on an 8, a 7 of
                        // the other color fits.
                        if (dest.cardInfo.cardNum == cardInfo.cardNum + 1 && IsDifferentColor(dest.cardInfo.cardSuit, cardInfo.cardSuit))
                        {
                            isPlace = true;
                            GameManager.Instance.AddStepInfo(list, cardStatus, cardColumn, addScore);
                            GameManager.Instance.HideHintImmediately();
                            for (int j = 0; j < list.Count; j++)
                            {
                                var card = list[j];
                                // Every card in the run joins the target's column, with j used as
                                // its extra animation order.
                                card.SetStatus(CardStatus.Table, dest.cardColumn, j);
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                var emptyTrans = GameManager.Instance.tableTransforms[i];
                var emptyColl = emptyTrans.GetComponent<Collider2D>();
                emptyColl.enabled = true;
                var flag = false;
                if (!checkIntersects || cardCollider.bounds.Intersects(emptyColl.bounds))
                {
                    // An empty column accepts only cardNum 13, carrying any linked cards with it.
                    if (cardInfo.cardNum == 13)
                    {
                        isPlace = true;
                        GameManager.Instance.AddStepInfo(list, cardStatus, cardColumn, addScore);
                        GameManager.Instance.HideHintImmediately();
                        for (int j = 0; j < list.Count; j++)
                        {
                            var card = list[j];
                            card.SetStatus(CardStatus.Table, i, j);
                        }
                        flag = true;
                    }
                }
                emptyColl.enabled = false;
                if (flag)
                {
                    break;
                }
            }
        }
        return isPlace;
    }

    /// <summary>
    /// Compares the parity of the suit enum values, so suits with values 1 and 2 differ, while
    /// suits with values 1 and 3 count as the same color.
    /// </summary>
    public static bool IsDifferentColor(ConstData.eCardSuit suit1, ConstData.eCardSuit suit2)
    {
        return (int)suit1 % 2 != (int)suit2 % 2;
    }

    /// <summary>
    /// Sets the number and pip sprites from cardInfo and the back sprite from the selected shop
    /// card back; the background shows the face or the back according to isFront.
    /// </summary>
    public void RefreshRes()
    {
        numSR.sprite = CardHelper.GetCardNumberSprite(cardInfo);
        numSR.color = CardHelper.GetCardNumColor(cardInfo);
        suitSR1.sprite = CardHelper.GetCardSuitSprite(cardInfo, false);
        suitSR2.sprite = CardHelper.GetCardSuitSprite(cardInfo, true);
        var flipSR = flipGO.GetComponent<SpriteRenderer>() as SpriteRenderer;
        var flipSprite = TMonoSingleton<DataManager>.S.GetSelectedShopCardBack().itemResourceSprite;
        flipSR.sprite = flipSprite;
        if (isFront)
        {
            cardSR.sprite = CardHelper.GetCardFrontBGSprite(cardInfo);
        }
        else
        {
            cardSR.sprite = flipSprite;
        }
    }

    public void SetInfo(CardInfo info)
    {
        cardInfo = info;
        // Renames the GameObject to suit_number, for example with cardNum 7.
        base.name = string.Format("{0}_{1}", cardInfo.cardSuit, cardInfo.cardNum);
        RefreshRes();
    }

    /// <summary>
    /// Works in two phases: it removes the card from the list of its current status using the old
    /// cardColumn, then stores the new status and column and adds the card to the matching list.
    /// The order matters because the old column is lost once it is overwritten.
    /// </summary>
    public void SetStatus(CardStatus status, int column = -1, int addOrder = 0, bool refresh = true)
    {
        if (cardStatus == CardStatus.Table)
        {
            var list = GameManager.Instance.tableLists[cardColumn];
            list.Remove(this);
            if (list.Count > 0)
            {
                var card = list[list.Count - 1];
                // Uncovering a face-down card turns it up; only when a step exists is it recorded
                // on the newest step and worth 5 points.
                if (card.isFront == false)
                {
                    card.SetFront(true, 0);
                    var stepInfos = GameManager.Instance.stepInfos;
                    if (stepInfos.Count > 0)
                    {
                        stepInfos[stepInfos.Count - 1].flippedCard = card;
                        GameManager.Instance.ChangeScore(5);
                    }
                }
            }
        }
        else if (cardStatus == CardStatus.Pile)
        {
            GameManager.Instance.pileList.Remove(this);
        }
        else if (cardStatus == CardStatus.Trans)
        {
            GameManager.Instance.transList.Remove(this);
        }
        else if (cardStatus == CardStatus.Dest)
        {
            GameManager.Instance.destLists[cardColumn].Remove(this);
        }
        cardStatus = status;
        cardColumn = column;
        if (cardStatus == CardStatus.Table)
        {
            var list = GameManager.Instance.tableLists[cardColumn];
            list.Add(this);
            GameManager.Instance.exchangeCount = 0;
            // The order equals the column length, so each newly added card draws above the cards
            // already there.
            SetOrder(list.Count);
            var offSetY = 0.0f;
            for (int i = 0; i < list.Count - 1; i++)
            {
                var card = list[i];
                // Each card underneath adds FrontOffSetY if face up and 0.08 if face down; two
                // face-down cards and one face-up card give 0.16 + FrontOffSetY.
                offSetY += card.isFront ? GameManager.Instance.FrontOffSetY : 0.08f;
            }
            SetPos(GameManager.Instance.tableTransforms[cardColumn].transform.localPosition - new Vector3(0, offSetY, 0), true, addOrder);
            GameManager.Instance.SetNextVoice(true, false);
        }
        else if (cardStatus == CardStatus.Pile)
        {
            GameManager.Instance.pileList.Add(this);
            // A card in the pile is turned face down at once, without the flip animation, and
            // placed without moving.
            SetFrontImmediately(false);
            SetOrder(GameManager.Instance.pileList.Count);
            SetPos(GameManager.Instance.pileGO.transform.localPosition, false);
        }
        else if (cardStatus == CardStatus.Trans)
        {
            GameManager.Instance.transList.Add(this);
            // Trans only records the card and turns it face up; this method gives it no position
            // or order.
            SetFront(true, 0);
        }
        else if (cardStatus == CardStatus.Dest)
        {
            GameManager.Instance.destLists[cardColumn].Add(this);
            GameManager.Instance.exchangeCount = 0;
            SetFront(true, 0);
            // In a dest pile the order is the rank, so a 5 draws above a 4.
            SetOrder(cardInfo.cardNum);
            // Passing the dest index makes the move coroutine start that pile's particle effect
            // when it arrives.
            SetPos(GameManager.Instance.destTransforms[cardColumn].transform.localPosition, true, 0, cardColumn);
            GameManager.Instance.CheckWin();
            GameManager.Instance.SetNextVoice(false, true);
        }
        if (refresh)
        {
            GameManager.Instance.RefreshCards(true);
        }
    }

    public void SetFront(bool front, float delay = 0)
    {
        // The delay applies only when turning a face-down card up. The change runs in a coroutine
        // and happens after its yield, so the caller's next lines still see the old face.
        StartCoroutine(_SetFront(front, !isFront && front ? delay : 0));
    }

    IEnumerator _SetFront(bool front, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetFrontImmediately(front);
    }

    public void SetFrontImmediately(bool front, bool doFlip = true)
    {
        // Only a change from face down to face up with doFlip plays the animation: the card and
        // its face are hidden while FlipAction turns flipGO, and the FlipAction component is
        // removed after flipAnimTime.
        if (!isFront && front && doFlip)
        {
            flipGO.SetActive(true);
            var flip = flipGO.AddComponent<FlipAction>();
            flip.SetFlipInfo(flipAnimTime, 90, true, true);
            Destroy(flip, flipAnimTime);
            cardSR.enabled = false;
            frontGO.SetActive(false);
            StartCoroutine(_HideFlipGO());
        }
        else
        {
            frontGO.SetActive(front);
        }
        // isFront is set before SetInfo, so RefreshRes picks the face background; with the
        // animation, cardSR stays hidden until _HideFlipGO.
        isFront = front;
        if (isFront)
        {
            SetInfo(cardInfo);
            GameManager.Instance.CheckAutoFinish();
        }
        else
        {
            cardSR.sprite = TMonoSingleton<DataManager>.S.GetSelectedShopCardBack().itemResourceSprite;
        }
        // Colliders are refreshed on every call, whichever way the card turns.
        GameManager.Instance.RefreshCardColliders();
    }

    /// <summary>
    /// Ends an animated flip by resetting flipGO and showing the card again; eventFlipFinished
    /// fires only for animated flips.
    /// </summary>
    IEnumerator _HideFlipGO()
    {
        yield return new WaitForSeconds(flipAnimTime);
        flipGO.transform.localEulerAngles = Vector3.zero;
        flipGO.SetActive(false);
        this.cardSR.enabled = true;
        frontGO.SetActive(true);
        if (eventFlipFinished != null)
        {
            eventFlipFinished(this);
        }
    }

    public void SetPos(Vector3 pos, bool anim = true, int addOrder = 0, int nDestIndex = -1)
    {
        // A move still running is cut short by jumping to its target (oldPos) first, so the card
        // never stays stuck halfway.
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
            transform.localPosition = oldPos;
        }
        if (anim)
        {
            // The raise is temporary; _MoveToPosition restores oldOrder when the card arrives.
            SetOrder(DRAG_ORDER + addOrder, false);
            moveCoroutine = StartCoroutine(_MoveToPosition(pos, nDestIndex));
        }
        else
        {
            transform.localPosition = pos;
        }
        oldPos = pos;
    }

    IEnumerator _MoveToPosition(Vector3 targetPos, int nDestIndex)
    {
        while (this.transform.localPosition != targetPos)
        {
            var speed = GameManager.Instance.TimeScale;
            // Moves at 10 × TimeScale units per second; at TimeScale 1, a distance of 2 takes 0.2
            // seconds.
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, targetPos, Time.deltaTime * speed * 10);
            yield return new WaitForSeconds(0);
        }
        this.transform.localPosition = targetPos;
        moveCoroutine = null;
        if (nDestIndex != -1)
        {
            if (GameManager.Instance.destTransforms[nDestIndex].transform)
            {
                if (GameManager.Instance.destTransforms[nDestIndex].transform.GetChild(0) != null)
                {
                    ParticleSystem p = GameManager.Instance.destTransforms[nDestIndex].transform.GetChild(0).GetComponent<ParticleSystem>();
                    if (p)
                    {
                        if (cardInfo.cardNum == 1)
                        {
                            // For cardNum 1 the particle material comes from the suit value minus
                            // one, so suit value 1 uses entry 0.
                            p.GetComponent<Renderer>().material = GameManager.Instance.particleMaterials[(int)cardInfo.cardSuit - 1];
                        }
                        p.gameObject.SetActive(true);
                    }
                }
            }
        }
        SetOrder(oldOrder, true);
        if (eventMoveFinished != null)
        {
            eventMoveFinished(this);
        }
    }

    public void SetOrder(int order, bool realSet = true)
    {
        // Each order takes two slots: the background at 2n−1 and the number and pips at 2n. Order
        // 3 gives 5 and 6 and order 4 gives 7 and 8, so the layers of neighbouring cards never
        // interleave.
        cardSR.sortingOrder = order * 2 - 1;
        numSR.sortingOrder = order * 2;
        suitSR1.sortingOrder = order * 2;
        suitSR2.sortingOrder = order * 2;

        if (realSet)
        {
            oldOrder = order;
        }
    }
}
