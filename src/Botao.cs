/*
 * Turns a tap into an action picked by the tapped object's name, setting flags in Est and calling
 * Main and Interface, so objects that share a name, such as the two btMenu buttons, act alike. A
 * name that matches no case is taken as a theme button.
 */
using UnityEngine;

// The script on each button: a tap acts by the button's name.
public class Botao : MonoBehaviour
{
    void OnMouseDown()
    {
        switch (gameObject.name)
        {
            // treino is set before StartGame and cleared again by the theme case, so StartGame
            // sees which way this match was chosen.
            case "inicial_treino":
                Est.treino = true;
                Est.inter.hideElement("telaInicial");
                Est.main.StartGame();
                break;
            case "inicial_conquistas":
                Est.tela = "conquistas";
                Est.inter.hideElement("telaInicial");
                Est.inter.showElement("telaConquistas");
                Est.inter.updateTelaConquistas();
                Est.main.RegistrarEvento(Main.Eventos.Conquistas);
                break;
            case "inicial_ranking":
                Est.inter.hideElement("telaInicial");
                Est.inter.showElement("telaRanking");
                Est.inter.updateTelaRanking();
                Est.main.RegistrarEvento(Main.Eventos.Ranking);
                break;
            case "btPause":
                Est.main.Pause();
                break;
            case "btContinuar":
                Est.main.Unpause();
                break;
            case "btMenu":
                Est.main.RegistrarEvento(Main.Eventos.Inicial);
                // Logar syncs with the server, then opens the menu.
                Est.main.Logar();
                break;
            case "btFace":
                if (PlayerPrefs.GetString("idFacebook") == string.Empty) Est.main.ConectarFace();
                else Est.main.DeslogarFacebook();
                break;
            case "btShare":
                Est.main.ShareFacebook();
                break;
            case "btHelp":
            case "boxHelp":
                Est.inter.mostraHelp();
                break;
            case "btSom":
                // 1 means the sound is off, as Main.Start reads it.
                int semSom = PlayerPrefs.GetInt("desejaSom") == 1 ? 0 : 1;
                // A stored 1 gives 0, volume 1 and the on sprite; anything else, an unset key too
                // since GetInt then gives 0, gives 1, volume 0 and the off sprite, so the first
                // tap turns the sound off.
                PlayerPrefs.SetInt("desejaSom", semSom);
                PlayerPrefs.Save();
                AudioListener.volume = 1 - semSom;
                GetComponent<tk2dSprite>().SetSprite(semSom == 1 ? "BTN-som-off" : "BTN-som-on");
                break;
            default:
                // tema0 to tema17 start a match on that theme.
                Est.treino = false;
                Est.inter.hideElement("telaInicial");
                // Substring(4) drops the letters of tema, so tema12 gives 12; a name with no
                // number after those letters makes int.Parse throw.
                Est.main.EscolhaTema(int.Parse(gameObject.name.Substring(4)));
                Est.main.StartGame();
                break;
        }
    }
}
