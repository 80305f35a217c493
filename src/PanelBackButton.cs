/*
 * Hides this object at Start when isIOSCloseButton is true.
 */
using UnityEngine;

public class PanelBackButton : MonoBehaviour 
{
    public bool isIOSCloseButton = false;

    void Start ()
    {
        transform.gameObject.SetActive(!isIOSCloseButton);
    }
}
