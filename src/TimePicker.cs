/*
 * Endless vertical wheel for picking an hour, a minute or AM/PM from cloned text items laid out by
 * Content's VerticalLayoutGroup. Dragging moves Content by whole item steps; AdjustContent then
 * moves it back while ShowItem rotates items between the ends of the sibling order, so the list
 * cycles without ending. RefreshItems scales and colors items by screen distance from the picker's
 * centre and writes the centred item's number into the static hour, minute or noon, which every
 * picker instance shares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TimePicker : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static int hour = 0;
	public static int minute = 0;
	public static int noon = 0;
	public ItemType itemType;
	public enum ItemType
	{
		Hour = 0,
		Minute = 1,
		Noon = 2
	}

	private RectTransform contentRect;                      //item的父物体Content的RectTransform组件
	private List<Text> textList = new List<Text>();         //item列表
	private Vector3 oldDragPos;                             //鼠标拖动前坐标
	private Vector3 newDragPos;                             //鼠标拖动时坐标
	private float itemHeight;                               //每个item的高度
	private int itemNum;                                    //item数量
	private float itemHeight_min;                            //可显示区域的下限
	private float itemHeight_max;                           //可显示区域的上限
	private float contentOffsetY;                           //当item为偶数的时候，根据偶数大小的一半来进行纠正
	private float contentSpacing;                           //content的item之间的空隙大小的一半

	void Start()
	{
		contentRect = transform.Find("Content").GetComponent<RectTransform>();

		switch (itemType) {
		case ItemType.Hour:
			SpawnItems (1, 12, itemType);
			break;
		case ItemType.Minute:
			SpawnItems (0, 59, itemType);
			break;
		case ItemType.Noon:
			SpawnItems (0, 1, itemType);
			break;
		}

		contentSpacing = contentRect.GetComponent<VerticalLayoutGroup>().spacing/2;
		// The step between items is the text height plus half the layout spacing; contentOffsetY
		// is the rest position that AdjustContent returns Content to.
		itemHeight=textList[0].rectTransform.sizeDelta.y + contentSpacing;

		contentOffsetY = (itemNum % 2 == 0) ? itemHeight / 2 : 0f;
		contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, contentOffsetY);

		// Scaling and coloring run after a yield, so RefreshItems reads positions after this
		// frame's layout.
		StartCoroutine(_RefreshItems());
	}

	/// <summary>
	/// 产生对应数量的item化到content上面
	/// </summary>
	/// <param name="startNum">每个item里面元素的数字开始大小</param>
	/// <param name="endNum">结束大小</param>
	void SpawnItems(int startNum, int endNum,ItemType itemType) {
		GameObject go;
		Text item=transform.Find("Content/Text").GetComponent<Text>();
		for (int i = startNum; i <= endNum; i++)
		{
			go = Instantiate(item.gameObject, contentRect);
			go.name = i.ToString();
			if (itemType == ItemType.Noon) {
				go.GetComponent<Text> ().text = i == 0 ? "AM" : "PM";
			} else {
				go.GetComponent<Text> ().text = string.Format ("{0:D2}", i);
			}
			textList.Add(go.GetComponent<Text>());
		}
		// The template is destroyed at once so childCount counts only the clones; each clone is
		// named by its number, which RefreshItems and the ordering below parse back.
		DestroyImmediate(transform.Find("Content/Text").gameObject);
		itemNum = contentRect.childCount;

		//纠正
		int currentNum=0;
		switch (itemType) {
		case ItemType.Hour:
			currentNum=hour = PlayerPrefs.GetInt("keyChallengeHour");
			break;
		case ItemType.Minute:
			currentNum=minute = PlayerPrefs.GetInt("keyChallengeMinute");
			break;
		case ItemType.Noon:
			currentNum=noon = PlayerPrefs.GetInt("keyChallengeNoon");
			break;
		}

		foreach (Text t in textList)
		{
			// Rotates the order so the saved value sits at index itemNum*3/2 % itemNum: for 12
			// hours with 3 saved, item 3 goes to 18 % 12 = 6, item 1 to 4 and item 12 to 3.
			int index = (int.Parse(t.name) + itemNum * 3 / 2 - currentNum) % itemNum;
			t.transform.SetSiblingIndex(index);
		}
	}

	IEnumerator _RefreshItems()
	{
		yield return new WaitForSeconds(0f);
		RefreshItems();
	}

	/// <summary>
	/// 刷新content中item的颜色以及缩放
	/// </summary>
	private void RefreshItems()
	{
		// Vertical scale falls linearly with screen distance: 1 at the centre, 0.9 one item away
		// and 0.8 two items away. Only an item within half an item height of the centre turns
		// white and sets the selection.
		float maxDis = itemHeight * 2;
		float scale_max = 0.8f;
		foreach (Text t in textList)
		{
			Vector3 itemScreenPos = Camera.main.WorldToScreenPoint(t.transform.position);
			Vector3 centerScreenPos = Camera.main.WorldToScreenPoint(transform.position);
			float dis = Vector3.Distance(itemScreenPos, centerScreenPos);
			bool inCenter = dis <= (itemHeight / 2) ? true : false;
			t.color = inCenter ? Color.white : new Color32(75,115,137,255);
			float scale = 1 + (scale_max - 1) * dis / (maxDis);
			t.transform.localScale = new Vector3(1, scale, 1);
			if (inCenter)
			{
				switch (itemType) {
				case ItemType.Hour:
					hour = int.Parse(t.gameObject.name);
					break;
				case ItemType.Minute:
					minute = int.Parse(t.gameObject.name);
					break;
				case ItemType.Noon:
					noon = int.Parse(t.gameObject.name);
					break;
				}
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		oldDragPos = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	private void SetDraggedPosition(PointerEventData eventData)
	{
		// The mapped point only tests that the pointer hits Content's plane; the raw screen
		// position then replaces it.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(contentRect, eventData.position, eventData.pressEventCamera, out newDragPos))
		{
			newDragPos = eventData.position;
			// AM/PM needs a drag five item heights long per step. Once the drag passes a step,
			// Content moves one step and oldDragPos advances by the same amount, so the remainder
			// carries over; at most one step is taken per event.
			float itemHeightCal = itemType == ItemType.Noon ? itemHeight * 5 : itemHeight;
			if (Mathf.Abs(newDragPos.y - oldDragPos.y) >= itemHeightCal )
			{
				if (newDragPos.y > oldDragPos.y)
				{
					contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, contentRect.anchoredPosition.y + itemHeightCal);
					oldDragPos = oldDragPos + new Vector3(0, itemHeightCal, 0);
					RefreshItems();
				}
				else
				{
					contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, contentRect.anchoredPosition.y - itemHeightCal);
					oldDragPos = oldDragPos - new Vector3(0, itemHeightCal, 0);
					RefreshItems();
				}
			}
		}
		AdjustContent();
		StartCoroutine(_RefreshItems());
	}

	/// <summary>
	/// 在拖动时根据偏移值进行自动校正显示的当前数字
	/// </summary>
	private void AdjustContent()
	{
		float itemHeightCal = itemType == ItemType.Noon ? itemHeight * 5 : itemHeight;
		// Content is held at contentOffsetY: a step up sends the top items to the end and shifts
		// Content back down, and a step down does the reverse.
		if (contentRect.anchoredPosition.y > contentOffsetY)
		{
			ShowItem(true);
			contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, contentRect.anchoredPosition.y - itemHeightCal);
		}
		if (contentRect.anchoredPosition.y < contentOffsetY)
		{
			ShowItem(false);
			contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, contentRect.anchoredPosition.y + itemHeightCal);
		}
	}

	/// <summary>
	/// 根据偏移值判断需要把偏移到可显示范围之上或之下的item向对应的边缘发送到Content的后面
	/// </summary>
	/// <param name="increaseOrDecrease">Increase上面的item</param>
	private void ShowItem(bool increaseOrDecrease)
	{
		// Items above -itemHeight count as past the top and items below -itemHeight*(itemNum-1) as
		// past the bottom; e.g. 12 items of height 50 give -50 and -550.
		itemHeight_min = -(itemHeight);
		itemHeight_max = -(itemHeight) * (itemNum - 1);

		if (increaseOrDecrease)
		{
			foreach (Text t in textList)
			{
				if (t.GetComponent<RectTransform>().anchoredPosition.y > itemHeight_min)
				{
					t.transform.SetSiblingIndex(itemNum - 1);
				}
			}
		}
		else
		{
			foreach (Text t in textList)
			{
				if (t.GetComponent<RectTransform>().anchoredPosition.y < itemHeight_max)
				{
					t.transform.SetSiblingIndex(0);
				}
			}
		}
	}
}
