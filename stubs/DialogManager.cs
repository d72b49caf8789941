// Stand-in for the phone's native dialog plug-in: prints the question with its buttons and holds
// the answer until the host gives it.
using System;
using UnityEngine;

public class DialogManager
{
    public static DialogManager Instance = new DialogManager();
    string ok, cancelar;
    Action<bool> resposta;

    public void SetLabel(string decide, string cancel, string close)
    {
        ok = decide;
        cancelar = cancel;
    }

    public void ShowSelectDialog(string msg, Action<bool> del)
    {
        Motor.Mostra("diálogo: " + msg + " [" + ok + " / " + cancelar + "]");
        resposta = del;
    }

    // The host's part: the person answers the open dialog.
    public void Responde(bool sim)
    {
        Action<bool> r = resposta;
        resposta = null;
        if (r == null) Motor.Mostra("nenhum diálogo aberto");
        else r(sim);
    }
}
