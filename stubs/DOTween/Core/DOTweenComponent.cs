// Stand-in for DOTween (DG.Tweening.Core): the hidden object whose Update plays the tweens in scaled time.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            TweenManager.Clear();
        }
    }
}
