/*
 * Shows checkedContent and hides uncheckedContent when OnValueChanged receives true, and the
 * reverse for false.
 */
using UnityEngine;

public class UIToggleExt : MonoBehaviour
{
    public GameObject uncheckedContent;//关闭状态
    public GameObject checkedContent;//开启状态

    private void Awake()
    {

    }

    void Start()
    {
    }

    /// <summary>
    /// 外部调用接口
    /// </summary>
    public void OnValueChanged(bool b)
    {
        uncheckedContent.SetActive(!b);
        checkedContent.SetActive(b);
    }

}
