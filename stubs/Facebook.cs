// Stand-in for the Facebook SDK (sign-in, a plain stand-in): it logs in its own profile at once and
// prints what would be posted. A test may set another profile or make the next login fail.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public class FBResult
{
    public string Error, Text;
}

public static class FB
{
    public static Dictionary<string, string> perfil = new Dictionary<string, string> { { "id", "1001" }, { "name", "Jogador" }, { "email", "jogador@example.com" } };
    public static bool falhaProximoLogin = false;
    public static bool IsLoggedIn = false;
    public static string UserId = "";

    public static void Init(Action onInitComplete, Action<bool> onHideUnity) { onInitComplete(); }

    public static void Login(string scope, Action<FBResult> callback)
    {
        if (falhaProximoLogin)
        {
            falhaProximoLogin = false;
            callback(new FBResult { Error = "login cancelado" });
            return;
        }
        IsLoggedIn = true;
        UserId = perfil["id"];
        callback(new FBResult { Text = "{}" });
    }

    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
    {
        // The query and method are ignored and any call gives the whole profile as JSON, unlike
        // the real Graph API, which answers the path asked for.
        callback(IsLoggedIn ? new FBResult { Text = JsonSerializer.Serialize(perfil) } : new FBResult { Error = "sem login" });
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "",
        string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Action<FBResult> callback = null)
    {
        Motor.Mostra("publicado no Facebook: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
        if (callback != null) callback(new FBResult { Text = "publicado" });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
    }
}
