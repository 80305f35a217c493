using UnityEngine;


/**
* This is the class for dealing the animation of magic wand
* include the event call back funciton
*/
public class MagicWandBehaviour : MonoBehaviour
{
    //call back function when magic wand go to the knock part
    private System.Action mKnockOnCallback;

    //set the knock collback function
    public void SetKnockOnCallback(System.Action callback)
    {
        mKnockOnCallback = callback;
    }

    /*call back function when magic wand go to the knock state
    * 
    */
    public void OnMagicWandKnock()
    {
        if (mKnockOnCallback != null)
        {
            // The knock callback is optional. If none is set, the knock does nothing.
            mKnockOnCallback();
        }
    }

    /*call back function when magic wand all animation state over
    * 
    */
    public void OnMagicWandOver()
    {
        // Destroys the parent when there is one, so the whole wand object goes with it, not just
        // this child.
        Transform tParentTransform = this.gameObject.transform.parent;
        if (null != tParentTransform)
        {
            Destroy(tParentTransform.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
