using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    /// <summary>The waiting popup: shown while something loads, downloads or is prepared.</summary>
    public class Process : Window
    {
        public enum Type { LOADING, DOWNLOAD, PROMOTION }

        /// <summary>Shows, then hides and answers true.</summary>
        public virtual void Show(Type type, Action<bool> action)
        {
            Show(() => Hide(() => action(true)));
        }

        /// <summary>
        /// LOADING hands the path on as it is; DOWNLOAD fetches the url into the local storage
        /// (unless already there) and hands on the local path, or null when it fails. It stays
        /// shown until Hide.
        /// </summary>
        public virtual void Show(Type type, Action<bool, string> action, int id, string url)
        {
            Show();
            if (type == Type.DOWNLOAD) StartCoroutine(Download(url, action));
            else action(true, url);
        }

        IEnumerator Download(string url, Action<bool, string> action)
        {
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, Path.GetFileName(url));
            if (!File.Exists(path))
            {
                var www = new WWW(url);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                    action(false, null);
                    yield break;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, www.bytes);
            }
            action(true, path);
        }

        /// <summary>Hides after the delay in seconds.</summary>
        public virtual void Hide(int delay, Action action)
        {
            this.Sequence(this.Delay(delay), this.Finish(() => Hide(action)));
        }
    }
}
