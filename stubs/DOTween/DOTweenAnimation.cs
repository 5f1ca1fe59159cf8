// Stands in for DOTween's DOTweenAnimation component (an animation set up in the inspector); it does nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay() { }

        public void DOPause() { }
    }
}
