using System;
using System.Collections;
using UnityEngine;

// The game server's client: each message goes as a GET with acao = the message's class name and its
// values in order as p0, p1, ...; the answer comes back through the callback on the main thread.
public class Server
{
    // The server's address; the example and the tests point it at the stand-in on this machine.
    public static string endereco = "http://localhost:8080/";

    public void Send(Mensagem mensagem, Action<string> callback)
    {
        Est.main.StartCoroutine(Envia(mensagem, callback));
    }

    IEnumerator Envia(Mensagem mensagem, Action<string> callback)
    {
        string url = endereco + "?acao=" + mensagem.GetType().Name.Split('`')[0];
        for (int i = 0; i < mensagem.valores.Length; i++)
        {
            url += "&p" + i + "=" + WWW.EscapeURL(mensagem.valores[i].ToString());
        }
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            // A failed request is logged and not called back.
            Debug.LogWarning("Server " + url + " : " + www.error);
        }
        else
        {
            callback(www.text);
        }
    }
}
