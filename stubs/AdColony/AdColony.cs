// Stand-in for the AdColony video ad SDK's AdColony class (SDK absent here): a video plays at once when the host made one available.
public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool adShown);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;

    static bool s_VideoAvailable;

    // Host/test only: whether the ad network has a video ready (none by default).
    public static void SetVideoAvailable(bool available)
    {
        s_VideoAvailable = available;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return s_VideoAvailable;
    }

    // Plays the video to its end at once: OnVideoStarted, then OnVideoFinished(true). False when none is ready.
    public static bool ShowVideoAd(string zoneId)
    {
        if (!s_VideoAvailable)
        {
            return false;
        }
        if (OnVideoStarted != null)
        {
            OnVideoStarted();
        }
        if (OnVideoFinished != null)
        {
            OnVideoFinished(true);
        }
        return true;
    }
}
