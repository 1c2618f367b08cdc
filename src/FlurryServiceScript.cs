using UnityEngine;

/// <summary>
/// Singleton analytics object that starts a session on launch.
/// </summary>
public class FlurryServiceScript : MonoBehaviour
{

    string FLURRY_API = "YOUR_FLURRY_API_KEY";
    public static FlurryServiceScript instance = null;
    // Use this for initialization
    void Start ()
    {
        if (instance == null)
        {
            instance = this;

            // ensure object persists throughout all scenes
            DontDestroyOnLoad(gameObject);
        }

        else if (instance != this)
        {
            // self destruct on initialization if a copy has already been set
            Destroy(gameObject);
        }


        FlurryAgent.Instance.onStartSession(FLURRY_API);
        // The screen stays awake for the whole run of the app.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Every trip to the background ends the session, and every return starts a new one with the
    /// same key.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            FlurryAgent.Instance.onEndSession();
        }
        else
        {
            FlurryAgent.Instance.onStartSession(FLURRY_API);
        }
    }
    
    public void LogFlurryEvent(string flurryEvent)
    {
        FlurryAgent.Instance.logEvent(flurryEvent);
    }

    public void OnApplicationQuit()
    {
        FlurryAgent.Instance.onEndSession();
    }
}
