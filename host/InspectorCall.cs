using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for a call wired in the inspector (a persistent listener on a Button, Toggle or
/// InputField): the target and the method's name are serialized, so a prefab's clone calls its
/// own copy of the target, as the engine remaps them.
/// </summary>
public class InspectorCall : MonoBehaviour
{
    public Component target;
    public string method;

    public static void Wire(GameObject go, Component target, string method)
    {
        InspectorCall call = go.AddComponent<InspectorCall>();
        call.target = target;
        call.method = method;
    }

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() => Call(null));
        }
        Toggle toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(b => Call(b));
        }
        InputField input = GetComponent<InputField>();
        if (input != null)
        {
            input.onValueChanged.AddListener(s => Call(s));
        }
    }

    private void Call(object arg)
    {
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info.Invoke(target, info.GetParameters().Length == 0 ? null : new object[] { arg });
    }
}
