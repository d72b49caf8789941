// The engine's part for the example: it starts the game server stand-in, builds a stand-in of the
// scene, runs the frames and hands the scripts what a person types on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Cena
{
    /// <summary>
    /// Set by IniciaServidor, which stops the one before; Main stops it once standard input ends.
    /// </summary>
    static ServidorJogo servidor;
    /// <summary>
    /// Set by Monta and read by Executa's commands, so Monta must run before any command.
    /// </summary>
    static GameObject camera, chao;

    public static void Main()
    {
        // The server comes first so that Server.endereco points at it before Monta runs the
        // scripts' Awake and Start.
        IniciaServidor();
        Monta();
        string linha;
        while ((linha = Console.ReadLine()) != null) Executa(linha);
        Motor.Encerra();
        servidor.Para();
    }

    // A stand-in of the game's server on a free loopback port, with the client pointed at it.
    public static ServidorJogo IniciaServidor()
    {
        if (servidor != null) servidor.Para();
        // Port 0 lets the system pick a free loopback port; the listener is stopped at once, only
        // to learn the number, and ServidorJogo then binds that port.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int porta = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        servidor = new ServidorJogo(porta);
        Server.endereco = "http://127.0.0.1:" + porta + "/";
        return servidor;
    }

    /// <summary>
    /// Each component's Awake runs as it is added, unless the object sits under a prefab, as the
    /// children of boxConq do.
    /// </summary>
    static GameObject Cria(string nome, GameObject pai, params Type[] componentes)
    {
        GameObject o = new GameObject(nome);
        if (pai != null) o.transform.parent = pai.transform;
        foreach (Type t in componentes) o.AddComponent(t);
        return o;
    }

    // The scene's objects that the scripts find by name, then Interface and Main, Awake and Start,
    // and the focus Unity gives the app on a phone.
    public static void Monta()
    {
        Type sprite = typeof(tk2dSprite), texto = typeof(tk2dTextMesh), botao = typeof(Botao), anim = typeof(Animation);
        chao = Cria("chao", null);
        // The children named 0, 1 and 2, each with a Collider, are the baskets the cesta command
        // finds under chao by these names.
        for (int i = 0; i < 3; i++) Cria(i.ToString(), chao, typeof(Collider));
        Cria("pontoJogar", chao);
        Cria("btFace", null, sprite, botao);
        Cria("btSom", null, sprite, botao);
        Cria("btHelp", null, botao);
        Cria("btPause", null, botao);
        Cria("btMarker", null);
        Cria("barBall", null);
        Cria("barClipped", null, typeof(tk2dClippedSprite));
        GameObject inicial = Cria("telaInicial", null, anim);
        foreach (string n in new[] { "inicial_treino", "inicial_conquistas", "inicial_ranking" }) Cria(n, inicial, sprite, botao);
        for (int i = 0; i < 18; i++) Cria("tema" + i, inicial, botao);
        GameObject pergunta = Cria("boxPergunta", null, sprite, anim);
        Cria("perguntaE", pergunta, texto);
        Cria("fotoPergunta", pergunta, typeof(Renderer));
        for (int i = 0; i < 3; i++)
        {
            Cria("textoResposta" + i, null, texto);
            Cria("cestaTelao" + i, null, typeof(Renderer));
            Cria("star" + i, null, sprite);
        }
        foreach (string n in new[] { "tempo", "pontos", "pontos2" }) Cria(n, null, texto);
        Cria("barraPontos", null, typeof(tk2dSlicedSprite));
        GameObject pausa = Cria("telaPause", null, anim);
        GameObject boxPause = Cria("boxPause", pausa, sprite);
        Cria("btContinuar", pausa, botao);
        Cria("btMenu", pausa, botao);
        GameObject final = Cria("telaFinal", null, anim);
        GameObject boxFinal = Cria("boxFinal", final, sprite);
        for (int i = 0; i < 3; i++) Cria("estrela" + i, final);
        Cria("pontosFinal", final, texto);
        Cria("btShare", final, botao);
        // A second btMenu: GameObject.Find gives the first one in the scene, so toque btMenu
        // reaches telaPause's while that screen is active and telaFinal's otherwise.
        Cria("btMenu", final, botao);
        foreach (GameObject box in new[] { boxPause, boxFinal })
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject conq = Cria("conq" + i, box, sprite);
                Cria("conqOk" + i, conq);
                Cria("textoConq" + i, conq, texto);
            }
        }
        Cria("prox", Cria("telaProximaPergunta", null, anim), sprite);
        Cria("esgotado", Cria("telaGameOver", null, anim), sprite);
        Cria("telaFocus", null);
        GameObject alerta = Cria("telaAlerta", null);
        Cria("alerta", alerta, sprite);
        Cria("fundoAlerta", alerta, sprite);
        GameObject conquistas = Cria("telaConquistas", null, anim);
        Cria("conqTitle", conquistas, sprite);
        Cria("scroll", conquistas);
        GameObject ranking = Cria("telaRanking", null, anim);
        Cria("rankTitle", ranking, sprite);
        GameObject ranks = Cria("ranks", ranking);
        for (int i = 0; i < 10; i++)
        {
            GameObject box = Cria("boxRank" + i, ranks, sprite);
            foreach (string n in new[] { "posT", "nomeT", "pontosT" }) Cria(n, box, texto);
        }
        GameObject help = Cria("boxHelp", null, botao);
        for (int i = 1; i <= 3; i++) Cria(i.ToString(), help);

        // A prefab stays out of the scene, so bola gets no Awake, Start or Update until
        // Instantiate copies it.
        GameObject bola = new GameObject("bola") { prefab = true };
        bola.AddComponent(typeof(Rigidbody));
        bola.AddComponent(typeof(Bola));
        // Copies keep isKinematic true, so Bola counts a ball as thrown only once something clears
        // it.
        bola.rigidbody.isKinematic = true;
        GameObject boxConq = new GameObject("boxConq") { prefab = true };
        Cria("ok", boxConq);
        Cria("textoConq", boxConq, texto);
        Cria("conq", boxConq, sprite);

        Cria("interface", null, typeof(AudioSource), typeof(Interface)).GetComponent<Interface>().boxConq = boxConq;
        camera = Cria("camera", null, typeof(AudioSource), typeof(Main));
        camera.transform.position = new Vector3(0, 0, -20);
        camera.GetComponent<Main>().ball = bola;
        // This frame runs Start on every script, so OnApplicationFocus arrives after Start.
        Motor.Quadro();
        camera.SendMessage("OnApplicationFocus", true);
    }

    /// <summary>
    /// InvariantCulture makes 0.5 parse with a dot whatever the machine's locale; bad text throws
    /// FormatException, which Executa catches.
    /// </summary>
    static float Numero(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // One command a line; each runs at least one frame of 1/30 s.
    public static void Executa(string linha)
    {
        string[] p = linha.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string comando = p.Length > 0 ? p[0] : "";
        try
        {
            switch (comando)
            {
                case "toque":
                    GameObject o = GameObject.Find(p[1]);
                    if (o == null) Console.WriteLine("nenhum objeto ativo com o nome " + p[1]);
                    else o.SendMessage("OnMouseDown");
                    break;
                case "arrasta":
                    float dy = Numero(p[1]);
                    // With no x and y the drag starts mid-width and 30% up: (360, 384) on the
                    // 720×1280 Screen.
                    Input.mousePosition = p.Length > 3 ? new Vector3(Numero(p[2]), Numero(p[3]), 0) : new Vector3(Screen.width / 2, Screen.height * 0.3f, 0);
                    // Quadro clears apertou and soltou after each frame, so the press is seen only
                    // in the next frame while botao stays held.
                    Input.botao = Input.apertou = true;
                    Motor.Quadro();
                    // arrasta 200 moves the pointer 50 a frame over four frames; with the press
                    // frame before and Executa's last frame, where soltou is seen, that makes six
                    // frames.
                    for (int i = 1; i <= 4; i++)
                    {
                        Input.mousePosition += new Vector3(0, dy / 4, 0);
                        Motor.Quadro();
                    }
                    Input.botao = false;
                    Input.soltou = true;
                    break;
                case "cesta":
                    // The physics' part: the oldest ball in flight enters basket N.
                    Transform cesta = chao.transform.Find(p[1]);
                    // The prefab bola is in objetos too but stays kinematic, so it never matches;
                    // objects without Bola fail the implicit bool test.
                    GameObject bola = Motor.objetos.FirstOrDefault(b => b.GetComponent<Bola>() && !b.rigidbody.isKinematic);
                    if (cesta == null) Console.WriteLine("não há cesta " + p[1]);
                    else if (bola == null) Console.WriteLine("nenhuma bola no ar");
                    else bola.SendMessage("OnTriggerEnter", cesta.GetComponent<Collider>());
                    break;
                case "espera":
                    // The loop runs round(s×30)−1 frames and Executa adds the last, so espera 2
                    // runs 60 frames of 1/30 s; espera 0 still runs one.
                    for (int i = 1; i < Math.Round(Numero(p[1]) * 30); i++) Motor.Quadro();
                    break;
                case "foco":
                    camera.SendMessage("OnApplicationFocus", p[1] == "1");
                    break;
                case "tecla":
                    Input.tecla = (KeyCode)Enum.Parse(typeof(KeyCode), p[1]);
                    break;
                case "dialogo":
                    DialogManager.Instance.Responde(p[1] == "sim");
                    break;
                case "camera":
                    // Puts the camera that many units behind chao on the z axis; camera 20 gives
                    // back the start position (0, 0, -20) while chao is at the origin.
                    camera.transform.position = chao.transform.position - new Vector3(0, 0, Numero(p[1]));
                    break;
                default:
                    Console.WriteLine("comando desconhecido: " + linha.Trim());
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("comando incompleto ou inválido: " + linha.Trim());
        }
        // Every command, failed and unknown ones included, ends with a frame, so one-frame input
        // such as soltou or tecla is seen exactly once.
        Motor.Quadro();
    }
}
