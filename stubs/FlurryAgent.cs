// Stand-in for the Flurry analytics service (not rebuilt): prints each session start, session end
// and event.
using System;

public class FlurryAgent
{
    public static FlurryAgent Instance { get; } = new FlurryAgent();

    public void onStartSession(string apiKey) => Console.WriteLine("Flurry: session started");
    public void onEndSession() => Console.WriteLine("Flurry: session ended");
    public void logEvent(string eventName) => Console.WriteLine("Flurry: event " + eventName);
}
