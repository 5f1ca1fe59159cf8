/*
 * Builds the song list and loads the current song's audio into audioSource, then runs a caller's
 * callback. LoadListSong fills levels from a remote-config JSON string, or from bundled JSON when
 * that string is empty; GetCurrentLevel picks an entry by the environment's song index.
 * DownloadSong stores the callback and calls LoadSong. Songs with id 2 or lower load from the
 * application package and the rest through the download popup; OnLoadSongFinish then hides the
 * process popup and invokes the callback. Play, Pause and Resume adjust the volume through
 * Music.Fade.
 */
using System.Collections;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Popups;
using QuaroRio.Audio;
using QuaroRio.Entities;
using UnityEngine;
using Beebyte.Obfuscator;
using QuaroRio.Misc;
using QuaroRio.Platform;
using Firebase = QuaroRio.Platform.Firebase;

namespace QuaroRio.Application {
    /// <summary>
    /// Shape of one entry in the song config JSON; JsonUtility maps fields by name, so these names
    /// must match the JSON keys exactly.
    /// </summary>
    [Skip]
    [System.Serializable]
    public class SongInfo
    {
        public int ID;
        public string Name;
        public string Path;
        public int BMP;
        public float Starttime;
        public int Duration;
        public int Value;
        public string UnlockType;
    }

    [Skip]
    [System.Serializable]
    public class SongList
    {
        public SongInfo[] data;
    }

    /// <summary>
    /// Form the game uses at runtime; LoadListSong overwrites the defaults bpm 100, duration 97 and
    /// start 0 for every entry it builds.
    /// </summary>
    [Skip]
    [System.Serializable]
    public class SongData
    {
        public int id;
        public string title;
        public string url;
        public string filename;
        public float bpm = 100;
        public float duration = 97;
        public float start = 0f;
        public string unlockType;
    }

    [Skip]
    public class ControllerSongs : Entity
    {
        [System.Serializable]
        public struct Texts
        {
            public Text time;
        }

        public AudioSource audioSource;
        int MusicID = 0;
        /// <summary>
        /// Indexed by environment.index.song through GetCurrentLevel.
        /// </summary>
        [HideInInspector]public System.Collections.Generic.List<SongData> levels = new System.Collections.Generic.List<SongData>();
        [HideInInspector]public SongList songconfig;
        [HideInInspector]public SongList songlist;

        private float timeSeek;

        public ControllerSongs.Texts texts;

        /// <summary>
        /// Callback stored by DownloadSong and invoked by OnLoadSongFinish when loading ends.
        /// </summary>
        private System.Action action;

        /// <summary>
        /// JsonUtility cannot parse a bare JSON array, so the text is wrapped as an object with a
        /// data field: "[...]" becomes { "data": [...]}, which matches SongList.data. The doubled
        /// braces in the format string produce literal braces.
        /// </summary>
        public SongList LoadSongFromText(string text)
        {
            return JsonUtility.FromJson<SongList> (string.Format ("{{ \"{0}\": {1}}}", "data", text));
        }

        public void LoadListSong()
        {
            var songconfig = Firebase.Parameters.GetString(QuaroRio.Misc.Settings.GetSongConfig(), string.Empty);
            if(songconfig.Length > 0){
               this.songconfig = controller.controllers.songs.LoadSongFromText(songconfig);
            } else {
                this.songconfig = Json.Get<SongList>("structure.songs");
            }

            // Cleared first so a repeated call replaces the list instead of appending duplicates.
            levels.Clear();

            foreach(var song in this.songconfig.data){
                var songData = new SongData();
                songData.id = song.ID;
                songData.title = song.Name;
                // url is a fixed download base plus Path; filename keeps Path alone for the
                // packaged-file branch in LoadSong.
                songData.url = "https://cdn.example/Songs/" + song.Path;
                songData.duration = song.Duration;
                songData.bpm = song.BMP;
                songData.filename = song.Path;
                songData.start = song.Starttime;
                songData.unlockType = song.UnlockType;
                levels.Add(songData);
            }
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Throws if the song index is outside levels; LoadSong refreshes the indexes before
        /// calling this.
        /// </summary>
        public SongData GetCurrentLevel(){
            return levels[controller.environment.index.song];
        }

        public virtual void OnStore()
        {
            Pause();
        }
        /// <summary>
        /// Loads the clip from a file or jar URL with WWW, waits until the request finishes,
        /// assigns the clip to audioSource and then ends the load.
        /// </summary>
        IEnumerator LoadEditorMode(string path)
        {
            var w = new WWW(path);
            yield return w;
            audioSource.clip = w.GetAudioClip();
            OnLoadSongFinish();
        }

        /// <summary>
        /// If the process popup is showing, the callback waits until the popup has hidden;
        /// otherwise it runs directly. A null action is skipped.
        /// </summary>
        void OnLoadSongFinish(){
            if(controller.popups.process.states.create)
             controller.popups.process.Hide(1, ()=>{
                if(action != null) action.Invoke();
            });
            else {
                if(action != null) action.Invoke();
            }
        }

        /// <summary>
        /// UpdateIndexes runs first so every GetCurrentLevel call below returns the song for the
        /// current index.
        /// </summary>
        void LoadSong() {
                controller.environment.UpdateIndexes();

            var id = GetCurrentLevel().id;
            if (id <= 2)
            {
                var path = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/" + GetCurrentLevel().filename;
                controller.popups.process.Show(Popups.Process.Type.LOADING, (state, p)=>{
                    StartCoroutine(LoadEditorMode(path));
                }, GetCurrentLevel().id, path);

            } else {
                var url = GetCurrentLevel().url;
                // The download popup receives the song id and url and calls back with the local
                // file path as p.
                controller.popups.process.Show(Popups.Process.Type.DOWNLOAD, (state, p) =>
                {
                    // A null path means the download produced no file. No clip is loaded, but the
                    // popup still hides and the stored action runs.
                    if (p != null)
                    {
                        Debug.Log("url + path" + p);
                        StartCoroutine(LoadEditorMode("file:///" + p));
                    }
                    else
                    {
                        OnLoadSongFinish();
                    }

                }, GetCurrentLevel().id, url);
            }
        }

        void loaded(int musicId) {
            OnLoadSongFinish();
        }

        /// <summary>
        /// action is stored before loading starts so OnLoadSongFinish can invoke it; a later call
        /// replaces an action that has not run yet.
        /// </summary>
        public void DownloadSong(System.Action action = null){
            this.action = action;
            LoadSong();
        }

        /// <summary>
        /// Turns on looping and calls Music.Fade with the current volume and 0.7. Any exception is
        /// logged with this component as context and not rethrown.
        /// </summary>
        public virtual void Play()
        {
            try
            {
                audioSource.loop = true;
                var volume = audioSource.volume;
                Music.Fade(audioSource, 2, volume, 0.7f, source =>
                {

                });
            }

            catch (System.Exception exception)
            {
                Debug.LogException(exception, this);
            }
        }

        void Release()
        {
        }

        public virtual void OnFinish()
        {
            Pause();
        }

        public virtual void OnGame()
        {
            Resume();
        }

        /// <summary>
        /// Same as Resume but passes 0.25 instead of 0.7. OnStore, OnFinish, OnRevive and OnLose
        /// all call Pause, while OnGame calls Resume.
        /// </summary>
        public virtual void Pause()
        {
            try
            {
                var volume = audioSource.volume;
                Music.Fade(audioSource, 2, volume, 0.25f, source =>
                {

                });
            }

            catch (System.Exception exception)
            {
                Debug.LogException(exception, this);
            }
        }

        public virtual void Resume()
        {
            try
            {
                var volume = audioSource.volume;
                Music.Fade(audioSource, 2, volume, 0.7, source =>
                {

                });
            }

            catch (System.Exception exception)
            {
                Debug.LogException(exception, this);
            }
        }

        public virtual void OnRevive()
        {
            Pause();
        }

        public virtual void OnLose()
        {
            Pause();
        }

        /// <summary>
        /// Playback position measured from the song's start offset: audio time 12.5 with start 2
        /// gives 10.5.
        /// </summary>
        public float GetAudioTime()
        {
            return audioSource.time - GetCurrentLevel().start;
        }
    }
}
