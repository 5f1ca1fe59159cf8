// Stands in for DOTween's DOTweenAnimation component (an animation set up in the inspector); it only records whether it plays.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool isPlaying { get; private set; } = true;

        public void DOPlay() => isPlaying = true;

        public void DOPause() => isPlaying = false;
    }
}
