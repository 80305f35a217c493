/*
 * Draws an underline by cloning this Text as a stretched child and filling the clone with
 * underscores sized to the original's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnderLine : MonoBehaviour
{
    private Text linkText;

    // Use this for initialization
    void Awake()
    {
        linkText = transform.GetComponent<Text>();
    }

    void Start()
    {
        CreateLink(linkText);
    }

    public void CreateLink(Text text)
    {
        if (null == text)
        {
            return;
        }

        Text textLine = GameObject.Instantiate(text);

        textLine.name = "Underline";
        textLine.transform.SetParent(text.transform);
        RectTransform rectTrans = textLine.rectTransform;
        textLine.transform.localScale = Vector3.one;
        rectTrans.anchoredPosition3D = Vector3.zero;
        rectTrans.offsetMax = Vector2.zero;
        rectTrans.offsetMin = Vector2.zero;
        rectTrans.anchorMax = Vector2.one;
        rectTrans.anchorMin = Vector2.zero;
        
        textLine.text = "_";
        float charWidth = textLine.preferredWidth;
        float textWidth = text.preferredWidth;
        // Example: a text width of 100 and an underscore width of 12 round to 8, so the clone gets
        // its first "_" plus 7 more from the loop.
        int iCount = (int)Mathf.Round(textWidth / charWidth);
        for (int i = 1; i < iCount; i++)
        {
            textLine.text += "_";
        }

        // The clone copies this component, so the copy is destroyed to stop the clone from
        // underlining itself.
        UIUnderLine underline = textLine.GetComponent<UIUnderLine>();
        if (null != underline)
        {
            GameObject.Destroy(underline);
        }
    }
}
