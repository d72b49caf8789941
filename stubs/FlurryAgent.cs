// Stand-in for Flurry analytics (a plain stand-in): prints each call; the tests read the lines.
using UnityEngine;

public class FlurryAgent
{
    public static FlurryAgent Instance = new FlurryAgent();

    public void onStartSession(string apiKey) { Motor.Mostra("analytics: início da sessão"); }
    public void setUserID(string userId) { Motor.Mostra("analytics: usuário " + userId); }
    public void logEvent(string eventName) { Motor.Mostra("analytics: evento " + eventName); }
    public void onEndSession() { Motor.Mostra("analytics: fim da sessão"); }
}
