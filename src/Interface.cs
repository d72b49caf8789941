/*
 * Drives the game's heads-up display and menu screens: it registers itself in Est.inter, finds its
 * scene objects by name in Start, and then each Update branches on Est.tela. During play it
 * refreshes the timer, score text and score bar. On the achievements screen it scrolls and
 * squashes the achievement boxes. Public methods fill the final, pause, achievements and ranking
 * screens from Est state, Conquistas.conquistas entries and PlayerPrefs. updateTelaConquistas has
 * to run before the achievements scroll loop, because that loop looks up the "conqBox" objects it
 * instantiates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Interface : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per achievement in updateTelaConquistas, and parented under the scroll
    /// container.
    /// </summary>
    public GameObject boxConq;

    tk2dTextMesh tempoTM;
    tk2dTextMesh pontosTM;
    tk2dTextMesh pontosTM2;
    tk2dSlicedSprite barraPontos;

    /// <summary>
    /// Scroll velocity in screen pixels per frame. It is set from the drag delta in Update, damped
    /// in FixedUpdate and reset to 0 in updateTelaConquistas.
    /// </summary>
    float velScreen;
    /// <summary>
    /// Vector3.zero is used as the "no drag in progress" marker, so a press exactly at the screen
    /// origin reads as having no previous sample.
    /// </summary>
    private Vector3 lastMousePos = Vector3.zero;

    public Transform telaInicial, telaPause, telaFocus, telaAlerta;

    Transform scrollCont;
    float scrollPos;
    /// <summary>
    /// Vertical spacing between consecutive achievement boxes.
    /// </summary>
    float distB = 80;

    /// <summary>
    /// Boxes are fully visible between local Y -scrollMin (top) and -scrollMax (bottom). Beyond
    /// each edge they shrink to nothing over a band MargS units wide.
    /// </summary>
    float MargS = 80, scrollMin = 90, scrollMax = 630;

    public tk2dSprite boxPergunta;

    public GameObject boxHelp, boxHelp1, boxHelp2, boxHelp3;
    /// <summary>
    /// Which help step mostraHelp performs next, cycling 0 to 3.
    /// </summary>
    int boxHelpCount = 0;

    private void Awake()
    {
        // Set in Awake so the shared reference exists before any Start method runs.
        Est.inter = this;
    }

    void Start()
    {

        // The children are found and deactivated before the parent, because GameObject.Find only
        // returns active objects. Every Find in Start relies on its target being active at that
        // moment.
        boxHelp = GameObject.Find("boxHelp");
        boxHelp1 = boxHelp.transform.FindChild("1").gameObject;
        boxHelp2 = boxHelp.transform.FindChild("2").gameObject;
        boxHelp3 = boxHelp.transform.FindChild("3").gameObject;
        boxHelp3.SetActive(false);
        boxHelp2.SetActive(false);
        boxHelp1.SetActive(false);
        boxHelp.SetActive(false);

        tempoTM = GameObject.Find("tempo").GetComponent<tk2dTextMesh>();
        pontosTM = GameObject.Find("pontos").GetComponent<tk2dTextMesh>();
        pontosTM2 = GameObject.Find("pontos2").GetComponent<tk2dTextMesh>();
        barraPontos = GameObject.Find("barraPontos").GetComponent<tk2dSlicedSprite>();

        telaInicial = GameObject.Find("telaInicial").transform;
        telaPause = GameObject.Find("telaPause").transform;
        telaFocus = GameObject.Find("telaFocus").transform;
        telaAlerta = GameObject.Find("telaAlerta").transform;
        scrollCont = GameObject.Find("scroll").transform;

        boxPergunta = GameObject.Find("boxPergunta").GetComponent<tk2dSprite>();
    }

    void FixedUpdate()
    {
        if (Est.tela == "conquistas")
        {
            // Damps the drag velocity by 5% per physics step, so 10 becomes 9.5 and then 9.025,
            // letting the list glide to a stop after release.
            velScreen *= 0.95f;
        }
    }

    void Update()
    {
        if (Est.tela == "inicial")
        {

        }
        else if (Est.tela == "game")
        {
            if (Est.treino)
            {
                // Training mode shows fixed placeholders and hides the bar with a zero scale.
                tempoTM.text = "00";
                pontosTM2.text = pontosTM.text = "TREINO";
                barraPontos.dimensions = new Vector2(0, 60);
                barraPontos.transform.localScale = Vector3.zero;
            }
            else
            {
                // Before the first question the HUD shows zeros instead of reading the question
                // timer.
                if (Est.numPergunta == 0)
                {
                    tempoTM.text = "00";
                    pontosTM2.text = pontosTM.text = "0";
                    barraPontos.dimensions = new Vector2(0, 60);
                    barraPontos.transform.localScale = Vector3.zero;
                }
                else if (Est.tempPontos >= 0)
                {
                    // Rounds the remaining time up and pads it to two digits, so 4.2 seconds shows
                    // "05".
                    tempoTM.text = Mathf.Ceil(Est.main.timePergunta).ToString();
                    if (tempoTM.text.Length < 2)
                    {
                        tempoTM.text = "0" + tempoTM.text;
                    }

                    // Character spacing switches to 15 whenever the displayed time starts with
                    // '1', and back to 0 otherwise.
                    if (tempoTM.text[0] == '1')
                    {
                        tempoTM.Spacing = 15;
                    }
                    else
                    {
                        tempoTM.Spacing = 0;
                    }

                    pontosTM2.text = pontosTM.text = Est.tempPontos.ToString();

                    // The bar spans 446 units at three times pontosLevel and is capped there. With
                    // a ratio of 1.5 the width is 446 * 1.5 / 3 = 223.
                    var w = 446 * (Mathf.Min(Est.tempPontos / Est.main.pontosLevel, 3)) / 3;
                    barraPontos.dimensions = new Vector2(w, 60);
                    // A zero score hides the bar through its scale, in addition to its computed
                    // width of 0.
                    if (Est.tempPontos == 0)
                    {
                        barraPontos.transform.localScale = Vector3.zero;
                    }
                    else
                    {
                        barraPontos.transform.localScale = Vector3.one;
                    }
                }


            }
        }
        else if (Est.tela == "conquistas")
        {
            if (Input.GetMouseButton(0))
            {
                // The first frame of a press only records the position. Later frames set the
                // velocity to the vertical delta since the previous frame.
                if (lastMousePos != Vector3.zero)
                {
                    velScreen = Input.mousePosition.y - lastMousePos.y;
                }
                lastMousePos = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                lastMousePos = Vector3.zero;
            }


            // The lower bound is -90. The upper bound grows with the achievement count: with 20
            // achievements it is 20 * 80 - 630 - 80 = 890.
            scrollPos = Mathf.Clamp(scrollPos + velScreen, -scrollMin, Conquistas.conquistas.Length * distB - scrollMax - 80);

            for (int i = 0; i < Conquistas.conquistas.Length; i++)
            {
                // Boxes are looked up by the names given in updateTelaConquistas, on every frame.
                Transform box = GameObject.Find("conqBox" + i).transform;

                // Box i sits distB units below box i-1, and the whole column shifts by scrollPos.
                float posY = i * -distB + scrollPos;

                float s = 1;

                // Inside MargS (80) units past the top edge, s falls from 1 to 0. At posY = -50,
                // s = (80 - 40) / 80 = 0.5.
                if (posY > -scrollMin)
                {
                    s = (MargS - (posY + scrollMin)) / MargS;
                }
                // Mirrors the top fade at the bottom edge. At posY = -670, s = (80 - 40) / 80 =
                // 0.5.
                if (posY < -scrollMax)
                {
                    s = (MargS + (posY + scrollMax)) / MargS;
                }

                // Height follows the clamped s fully, while width only drops to 0.95. The result
                // is then scaled by 0.8 overall.
                box.localScale = new Vector3(0.95f + Mathf.Clamp(s, 0, 1) * 0.05f, Mathf.Clamp(s, 0, 1), 1) * 0.8f;
                // A fading box is pushed toward its edge by half of its lost height. At s = 0.5
                // that is 0.5 * 80 * 0.5 = 20 units.
                if (posY > -scrollMin)
                {
                    box.localPosition = new Vector3(0, posY - (1 - s) * distB * 0.5f, -1);
                }
                else if (posY < -scrollMax)
                {
                    box.localPosition = new Vector3(0, posY + (1 - s) * distB * 0.5f, -1);
                }
                else
                {
                    box.localPosition = new Vector3(0, posY, -1);
                }
            }
        }
    }

    /// <summary>
    /// Fills the end-of-round panel: one slot per current achievement, plus stars and the final
    /// score. Unwon achievements use the sprite name with a "0" suffix, and won ones are shown
    /// green with their check mark visible.
    /// </summary>
    public void updateTelaFinal()
    {
        Transform box = GameObject.Find("boxFinal").transform;

        int numCon = 0;

        for (int i = 0; i < Est.conquistasAtuais.Length; i++)
        {
            Hashtable conq = Conquistas.conquistas[Est.conquistasAtuais[i]];
            Transform con = box.Find("conq" + i);
            string s = (string)conq["sprite"];
            if (Est.conquistasAtuaisVencidas[i])
            {
                con.Find("conqOk" + i).transform.localScale = Vector3.one;
                con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().color = Color.green;
                numCon++;
            }
            else
            {
                s += "0";
                con.Find("conqOk" + i).transform.localScale = Vector3.zero;
                con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().color = Color.white;
            }
            con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().text = (string)conq["nome"];
            con.GetComponent<tk2dSprite>().SetSprite(s);

            // Every star is hidden first, and the next loop reveals the first numCon of them. Two
            // wins show estrela0 and estrela1, whichever achievements they were.
            GameObject.Find("estrela" + i).transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < numCon; i++)
        {
            GameObject.Find("estrela" + i).transform.localScale = Vector3.one;
        }

        GameObject.Find("pontosFinal").GetComponent<tk2dTextMesh>().text = Est.pontos + "";

    }

    /// <summary>
    /// Pause panel. In training mode exactly three slots are cleared and given a fixed placeholder
    /// sprite. Otherwise it mirrors updateTelaFinal without stars or score.
    /// </summary>
    public void updateTelaPause()
    {
        Transform box = GameObject.Find("boxPause").transform;
        if (Est.treino)
        {
            for (int i = 0; i < 3; i++)
            {
                Transform con = box.Find("conq" + i);
                con.Find("conqOk" + i).transform.localScale = Vector3.zero;
                con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().text = string.Empty;
                con.GetComponent<tk2dSprite>().SetSprite("acerte-x-cestas-seguidas0");
            }
        }
        else
        {
            for (int i = 0; i < Est.conquistasAtuais.Length; i++)
            {
                Hashtable conq = Conquistas.conquistas[Est.conquistasAtuais[i]];
                Transform con = box.Find("conq" + i);
                string s = (string)conq["sprite"];
                if (Est.conquistasAtuaisVencidas[i])
                {
                    con.Find("conqOk" + i).transform.localScale = Vector3.one;
                    con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().color = Color.green;
                }
                else
                {
                    s += "0";
                    con.Find("conqOk" + i).transform.localScale = Vector3.zero;
                    con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().color = Color.white;
                }

                con.Find("textoConq" + i).GetComponent<tk2dTextMesh>().text = (string)conq["nome"];
                con.GetComponent<tk2dSprite>().SetSprite(s);
            }
        }
    }

    public void updateTelaConquistas()
    {
        // Rebuilds the achievements list from scratch: old boxes are destroyed, one box is cloned
        // per achievement, and the scroll state is reset.
        scrollPos = -100;
        List<GameObject> children = new List<GameObject>();

        // Children are copied into a list first so that destroying them does not happen while the
        // transform is being enumerated.
        foreach (Transform child in scrollCont) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));

        for (int i = 0; i < Conquistas.conquistas.Length; i++)
        {
            Hashtable conq = Conquistas.conquistas[i];
            GameObject newBoxConq = (GameObject)Instantiate(boxConq, scrollCont.position, Quaternion.identity);
            newBoxConq.transform.parent = scrollCont;
            newBoxConq.name = "conqBox" + i;

            string s = (string)conq["sprite"];
            // A stored value of 1 under "conq" plus the index marks an achievement as unlocked. A
            // missing key defaults to 0, which counts as locked.
            if (PlayerPrefs.GetInt("conq" + i, 0) == 1)
            {
                newBoxConq.transform.Find("ok").transform.localScale = Vector3.one;
                newBoxConq.transform.Find("textoConq").GetComponent<tk2dTextMesh>().color = Color.green;
            }
            else
            {
                s += "0";
                newBoxConq.transform.Find("ok").transform.localScale = Vector3.zero;
                newBoxConq.transform.Find("textoConq").GetComponent<tk2dTextMesh>().color = Color.white;
            }

            newBoxConq.transform.Find("textoConq").GetComponent<tk2dTextMesh>().text = (string)conq["nome"];
            newBoxConq.transform.Find("conq").GetComponent<tk2dSprite>().SetSprite(s);
        }

        velScreen = 0;
    }

    public void updateTelaRanking()
    {
        int maxR = 10;

        // Requests the ranking asynchronously and fills the rows only inside the response
        // callback. The player id defaults to 0 when none is stored.
        Est.server.Send(new RankProt<int, int, int>(PlayerPrefs.GetInt("id", 0), 1, PlayerPrefs.GetInt("tema")), (resp) =>
        {

            GameObject.Find("ranks").transform.localScale = Vector3.one;
            Debug.LogWarning("Ranking : " + resp);
            // Field 0 holds the top list as '$'-separated "name,points" entries, and field 2 holds
            // the player's position.
            string[] respR = resp.Split('%');

            int pos = int.Parse(respR[2]);

            string[] tops = respR[0].Split('$');

            for (int i = 0; i < maxR; i++)
            {
                Transform box = GameObject.Find("boxRank" + i).transform;

                box.GetComponent<tk2dSprite>().SetSprite("campo-ranking");
                // The last split element is never shown as a row. For "a,10$b,7$" the split gives
                // three parts, and only rows 0 and 1 are filled.
                if (i < tops.Length - 1)
                {
                    string[] user = tops[i].Split(',');
                    box.Find("posT").GetComponent<tk2dTextMesh>().text = (i + 1).ToString();
                    box.Find("nomeT").GetComponent<tk2dTextMesh>().text = user[0];
                    box.Find("pontosT").GetComponent<tk2dTextMesh>().text = user[1];
                }
                else
                {
                    box.Find("posT").GetComponent<tk2dTextMesh>().text = string.Empty;
                    box.Find("nomeT").GetComponent<tk2dTextMesh>().text = string.Empty;
                    box.Find("pontosT").GetComponent<tk2dTextMesh>().text = string.Empty;
                }
            }

            // The player's row is highlighted. Position 3 uses row 2. Position 25 overwrites row 9
            // with the player's own rank, name and points. A position of 0 or less highlights
            // nothing.
            int linhaJogador = Mathf.Min(pos, maxR) - 1;

            if (linhaJogador >= 0)
            {
                Transform box = GameObject.Find("boxRank" + linhaJogador).transform;

                box.GetComponent<tk2dSprite>().SetSprite("campo-ranking-eu");
                box.Find("posT").GetComponent<tk2dTextMesh>().text = pos.ToString();
                box.Find("nomeT").GetComponent<tk2dTextMesh>().text = PlayerPrefs.GetString("nomeFacebook");
                box.Find("pontosT").GetComponent<tk2dTextMesh>().text = PlayerPrefs.GetInt("pontos", 0).ToString();
            }
        });
    }

    /// <summary>
    /// Plays the clip "show" plus the element name on the object of that same name, forward from
    /// the start. s scales the speed.
    /// </summary>
    public void showElement(string ele, float s = 1)
    {
        Animation anim = GameObject.Find(ele).animation;
        anim["show" + ele].speed = 1 * s;
        anim["show" + ele].time = 0;
        anim.Play("show" + ele);
    }

    /// <summary>
    /// Plays the same clip backward from its end, so hiding reverses showing. With s = 2 it runs
    /// twice as fast.
    /// </summary>
    public void hideElement(string ele, float s = 1)
    {
        Animation anim = GameObject.Find(ele).animation;
        anim["show" + ele].speed = -1 * s;
        anim["show" + ele].time = anim["show" + ele].length;
        anim.Play("show" + ele);
    }


    /// <summary>
    /// Each call advances one step: the first opens panel 1, the next two swap to panels 2 and 3,
    /// and the fourth closes everything and resets the counter.
    /// </summary>
    public void mostraHelp()
    {
        switch (boxHelpCount)
        {
            case 0:
                boxHelp.SetActive(true);
                boxHelp1.SetActive(true);
                boxHelpCount++;
                break;
            case 1:
                boxHelp1.SetActive(false);
                boxHelp2.SetActive(true);
                boxHelpCount++;
                break;
            case 2:
                boxHelp2.SetActive(false);
                boxHelp3.SetActive(true);
                boxHelpCount++;
                break;
            case 3:
                boxHelp3.SetActive(false);
                boxHelp.SetActive(false);
                boxHelpCount = 0;
                break;
        }
    }


}
