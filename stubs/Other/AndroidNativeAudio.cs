// Stands in for the AndroidNativeAudio plugin (the device's low-latency sound pool); it plays nothing.

public static class AndroidNativeAudio
{
    static int loaded;

    public static void makePool(int maxStreams) { }

    /// <summary>Returns a new sound id for the named asset.</summary>
    public static int load(string audioFile) => ++loaded;

    /// <summary>Returns a stream id (the sound id here).</summary>
    public static int play(int fileId) => fileId;

    public static void pauseAll() { }

    public static void resumeAll() { }
}
