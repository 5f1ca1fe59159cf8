using UnityEngine;
using UnityEngine.EventSystems;

namespace QuaroRio.Entities
{
    /// <summary>A tappable node: a tap plays its sound (OnPointerClickAudio), then OnPointerClick.</summary>
    public class Button : Node, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!gameObject.activeInHierarchy) return;
            OnPointerClickAudio();
            OnPointerClick();
        }

        /// <summary>Plays the AudioSource on the button's object, if it has one.</summary>
        protected virtual void OnPointerClickAudio()
        {
            Audio.Sound.Play(GetComponent<AudioSource>());
        }

        protected virtual void OnPointerClick() { }
    }

    /// <summary>A label: SetData fills its format ("{0}:{1}" ...) into text.</summary>
    public class Text : Node
    {
        public string format = "{0}";
        public string text = string.Empty;

        public void SetData(string[] data)
        {
            text = string.Format(format ?? string.Empty, data);
        }
    }
}
