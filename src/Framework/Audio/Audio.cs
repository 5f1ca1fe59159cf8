using DG.Tweening;
using UnityEngine;

namespace QuaroRio.Audio
{
    public static class Sound
    {
        public enum State { UNMUTED, MUTED }

        public static State state = State.UNMUTED;

        /// <summary>Plays the source from its start, unless sound is muted.</summary>
        public static void Play(AudioSource source)
        {
            if (state == State.UNMUTED && source) source.Play();
        }
    }

    public static class Music
    {
        /// <summary>
        /// Starts the source if it is not playing and moves its volume from one value to another
        /// over time seconds; a new fade on the same source replaces the running one.
        /// </summary>
        public static void Fade(AudioSource source, double time, double from, double to, System.Action<AudioSource> done)
        {
            if (!source) return;
            DOTween.Kill(source);
            source.volume = (float)from;
            if (!source.isPlaying) source.Play();
            DOTween.To(() => (float)from, v => source.volume = v, (float)to, (float)time)
                .SetTarget(source)
                .OnComplete(() => done?.Invoke(source));
        }
    }
}
