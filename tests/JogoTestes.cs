/*
 * Drives the basketball quiz scene through text commands and checks the lines it writes to
 * Motor.saida, along with PlayerPrefs and a server that each test seeds. The constructor resets
 * the engine and the static fields, builds the scene and the server, then opens the app. Dispose
 * fails the test if any error log line was written. Faz, Lanca, Certo and Errado issue commands or
 * answers, and Faz returns only the output those commands added, so a test never matches lines
 * left by earlier steps. Metas replaces the three current goals, so a test can watch which goals
 * are won.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene afresh and drives it with the example's commands. The
// game's state is static, so the tests run one at a time.
public class JogoTestes : IDisposable
{
    /// <summary>
    /// Each test gets its own server from Cena.IniciaServidor. Semeia adds a player and returns its
    /// id, jogadores exposes the stored players, and Para stops the server.
    /// </summary>
    readonly ServidorJogo servidor;

    // The static values the program starts with, put back at each fresh start.
    static readonly object[] estInicial = Valores(typeof(Est)), fbInicial = Valores(typeof(FB));

    /// <summary>
    /// GetValue(null) reads the static value of each public field, in GetFields order. Restaura
    /// depends on that same order to write each value back to the field at the same index. These
    /// snapshots are taken in the static initializer, before any test has changed Est or FB.
    /// </summary>
    static object[] Valores(Type tipo) { return tipo.GetFields().Select(f => f.GetValue(null)).ToArray(); }

    static void Restaura(Type tipo, object[] valores)
    {
        // Values are restored by reference, so a reference-type value goes back as the same object
        // that was captured. Changes made inside such an object are not undone; only reassigned
        // fields return to their start values.
        FieldInfo[] campos = tipo.GetFields();
        for (int i = 0; i < campos.Length; i++) campos[i].SetValue(null, valores[i]);
    }

    /// <summary>
    /// Motor.Reinicia runs first so that nothing from the previous test is carried into this one.
    /// FB is restored only here and not in Reabre, so its fields survive a reopen within a test.
    /// The dialog manager and the server exist before Reabre builds the scene.
    /// </summary>
    public JogoTestes()
    {
        Motor.Reinicia();
        Restaura(typeof(FB), fbInicial);
        DialogManager.Instance = new DialogManager();
        servidor = Cena.IniciaServidor();
        Reabre();
    }

    // No script may have failed inside a frame.
    public void Dispose()
    {
        // Dispose runs after every test, so a test fails on any output line that starts with "log:
        // erro", even if its own asserts passed.
        Assert.DoesNotContain(Motor.saida, l => l.StartsWith("log: erro"));
    }

    // The app closes and starts again; what was saved stays.
    static void Reabre()
    {
        // The app is closed, Est goes back to its start values and the scene is built again.
        // PlayerPrefs are left as they are, which is how tests set saved data before calling
        // Reabre.
        Motor.Encerra();
        Restaura(typeof(Est), estInicial);
        Cena.Monta();
    }

    static string[] Faz(params string[] comandos)
    {
        // The output count is taken before running the commands, so the returned array holds only
        // the lines those commands produced. The commands run in the order given.
        int antes = Motor.saida.Count;
        foreach (string c in comandos) Cena.Executa(c);
        return Motor.saida.Skip(antes).ToArray();
    }

    /// <summary>
    /// Waits one second, drags by 320 and then puts the ball into basket n. In training, a drag of
    /// 320 gives a force of (0, 0, 750).
    /// </summary>
    static string[] Lanca(int cesta) { return Faz("espera 1", "arrasta 320", "cesta " + cesta); }
    static bool Lancou(string[] linhas) { return linhas.Any(l => l.StartsWith("bola lançada")); }
    static Vector3 Posicao(string nome) { return GameObject.Find(nome).transform.localPosition; }
    static void Certo() { Est.main.Acertou(Est.respCerta); }
    /// <summary>
    /// With three baskets numbered 0 to 2, (respCerta + 1) % 3 is never the right basket. For
    /// example, respCerta 2 gives 0.
    /// </summary>
    static void Errado() { Est.main.Acertou((Est.respCerta + 1) % 3); }

    static void Metas(params int[] metas)
    {
        // Call this after starting a theme, because starting one picks three new goals (see the
        // quiz test). Every won flag is reset to false.
        Est.conquistasAtuais = metas;
        Est.conquistasAtuaisVencidas = new bool[3];
    }

    /// <summary>
    /// Shows the three won flags as S or N, in goal order. For example, only the first goal won
    /// gives "SNN".
    /// </summary>
    static string Ganhas() { return string.Concat(Est.conquistasAtuaisVencidas.Select(v => v ? "S" : "N")); }

    [Fact]
    public void InicioAbreOMenuEARestauraOSalvo()
    {
        // The constructor has already opened the app, so the startup lines are already in
        // Motor.saida. On a first start, help page 1 appears after more than 2.5 seconds and
        // within 4 seconds.
        Assert.Contains("mostra telaInicial", Motor.saida);
        Assert.Contains("analytics: evento AbrirJogo", Motor.saida);
        Assert.DoesNotContain("aparece boxHelp/1", Faz("espera 2.5"));
        Assert.Contains("aparece boxHelp/1", Faz("espera 1.5"));
        Assert.Equal(new[] { "som intro", "som bolaQuickBt", "som trilhaMenus" }, Motor.saida.Where(l => l.StartsWith("som ")));

        // A saved desejaSom of 1 means the sound is off, so the volume is 0 after reopening. With
        // id 7 saved, analytics reports user 7 and the help box is not shown.
        PlayerPrefs.SetInt("desejaSom", 1);
        PlayerPrefs.SetString("idFacebook", "1001");
        PlayerPrefs.SetInt("id", 7);
        Reabre();
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("sprite btSom: BTN-som-off", Motor.saida);
        Assert.Contains("sprite btFace: BTN-facebook_out", Motor.saida);
        Assert.Contains("analytics: usuário 7", Motor.saida);
        Assert.DoesNotContain("aparece boxHelp/1", Faz("espera 4"));
    }

    [Fact]
    public void AjudaPassaAsPaginasEFecha()
    {
        // Each tap on the help box moves to the next page. The tap after page 3 hides the box, and
        // btHelp opens it again at page 1.
        Assert.Contains("aparece boxHelp/1", Faz("toque btHelp"));
        Assert.Contains("aparece boxHelp/2", Faz("toque boxHelp"));
        Assert.Contains("aparece boxHelp/3", Faz("toque boxHelp"));
        Assert.Contains("some boxHelp", Faz("toque boxHelp"));
        Assert.Contains("aparece boxHelp/1", Faz("toque btHelp"));
    }

    [Fact]
    public void SomDesligadoFicaSalvo()
    {
        // Turning the sound off saves desejaSom as 1, and this survives a reopen. Tapping again
        // saves 0 and sets the volume back to 1.
        Assert.Contains("sprite btSom: BTN-som-off", Faz("toque btSom"));
        Assert.Equal(1, PlayerPrefs.GetInt("desejaSom"));
        Reabre();
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("sprite btSom: BTN-som-on", Faz("toque btSom"));
        Assert.Equal(0, PlayerPrefs.GetInt("desejaSom"));
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void TreinoLancaComAForcaDoArrastoSemPontos()
    {
        string[] linhas = Faz("toque inicial_treino", "arrasta 320");
        Assert.Contains("texto pontos: TREINO", linhas);
        Assert.Contains("recorte barClipped: (0.00, 0.00, 1.00, 0.50)", linhas);
        Assert.Contains("bola lançada com força (0.0, 0.0, 750.0)", linhas);
        // Counts scene balls that are not prefabs and whose rigidbody is kinematic. There are none
        // right after a throw, and one is back within 0.8 seconds.
        Func<int> prontas = () => Motor.objetos.Count(o => !o.prefab && o.GetComponent<Bola>() && o.rigidbody.isKinematic);
        Assert.Equal(0, prontas());
        Faz("espera 0.8");
        Assert.Equal(1, prontas());
        // In training a hit plays the hit sound but Est.pontos stays 0.
        Assert.Contains(Faz("cesta 2"), l => l.StartsWith("som acerto"));
        Assert.Equal(0, Est.pontos);
    }

    [Fact]
    public void QuizPoeAsRespostasNasCestasEConta()
    {
        // Theme 0 logs the English event. The question shown is found by its text among
        // perguntas[0]; entry [0] is the question and entry [1] is the answer, which is written on
        // basket respCerta.
        string[] linhas = Faz("toque tema0", "espera 1");
        Assert.Contains("analytics: evento English", linhas);
        Assert.Equal(3, Est.conquistasAtuais.Distinct().Count());
        string[] pergunta = Perguntas.perguntas[0].Single(p => linhas.Contains("texto boxPergunta/perguntaE: " + p[0]));
        Assert.Contains("texto textoResposta" + Est.respCerta + ": " + pergunta[1], linhas);
        Assert.Contains("texto tempo: 20", linhas);
        // The position of basket "0" is saved here so the test can show that the baskets move
        // after a right answer.
        Vector3 cesta = Posicao("0");
        linhas = Lanca(Est.respCerta).Concat(Faz("espera 0.5")).ToArray();
        Assert.Equal(100, Est.pontos);
        Assert.Contains("sprite star0: estrela-acesa", linhas);
        Assert.Contains("sprite boxPergunta: header-verde", linhas);
        Assert.Contains("texto pontos: 100", linhas);
        Assert.Contains("tamanho barraPontos: (148.7, 60.0)", linhas);
        Assert.NotEqual(cesta, Posicao("0"));
        // A wrong basket gives a red header and the error sound, and the 100 points stay the same.
        linhas = Lanca((Est.respCerta + 1) % 3);
        Assert.Contains("sprite boxPergunta: header-vermelho", linhas);
        Assert.Contains(linhas, l => l.StartsWith("som erro"));
        Assert.Equal(100, Est.pontos);
    }

    [Fact]
    public void MetaAtingidaTrazAProximaPergunta()
    {
        Faz("toque tema0");
        Lanca(Est.respCerta);
        // After one hit and a 23-second wait, the next-question screen shows question 2, and
        // pontosLevel is 150.
        string[] linhas = Faz("espera 23");
        Assert.Contains("mostra telaProximaPergunta", linhas);
        Assert.Contains(linhas, l => l.StartsWith("texto boxPergunta/perguntaE: "));
        Assert.Equal(2, Est.numPergunta);
        Assert.Equal(150, Est.main.pontosLevel);
    }

    [Fact]
    public void FimDeJogoDaOBonusGuardaORecordeEEnvia()
    {
        // The server holds 50 for this player and PlayerPrefs hold 700. The game ends with 600,
        // and both the saved value and the server value stay at 700.
        int id = servidor.Semeia("Ana", 50);
        PlayerPrefs.SetInt("id", id);
        PlayerPrefs.SetInt("pontos", 700);
        Faz("toque tema0");
        // With goals 18, 0 and 19, one hit wins only goal 0. That goal is saved as conq0 and sent
        // to the server as [0].
        Metas(18, 0, 19);
        Lanca(Est.respCerta);
        string[] linhas = Faz("espera 48");
        Assert.Contains("mostra telaGameOver", linhas);
        Assert.Contains("texto telaFinal/pontosFinal: 600", linhas);
        Assert.Contains("sprite boxFinal/conq1: acerte-1-cesta", linhas);
        Assert.Equal(1, PlayerPrefs.GetInt("conq0"));
        Assert.Equal(0, PlayerPrefs.GetInt("conq1"));
        Assert.Equal(700, PlayerPrefs.GetInt("pontos"));
        Assert.Equal(700, servidor.jogadores[id].pontos);
        Assert.Equal(new[] { 0 }, servidor.jogadores[id].conquistas);
    }

    [Fact]
    public void ConquistasListaAsVinteERolaComInercia()
    {
        // A saved conq4 shows the won sprite for box 4, while box 0, which was not won, uses the
        // sprite name ending in 0. All twenty boxes are drawn.
        PlayerPrefs.SetInt("conq4", 1);
        string[] linhas = Faz("toque inicial_conquistas");
        Assert.Contains("analytics: evento Conquistas", linhas);
        Assert.Equal(20, linhas.Count(l => l.StartsWith("sprite conqBox")));
        Assert.Contains("texto conqBox4/textoConq: Ganhe 1 estrela (verde)", linhas);
        Assert.Contains("sprite conqBox4/conq: ganhe-1-estrela", linhas);
        Assert.Contains("sprite conqBox0/conq: acerte-1-cesta0", linhas);
        // After a short drag the list keeps moving up for another 0.5 seconds. A very large drag
        // stops with the last box at y -630.
        Faz("arrasta 40");
        float y = Posicao("conqBox10").y;
        Faz("espera 0.5");
        Assert.True(Posicao("conqBox10").y > y);
        Faz("arrasta 4000", "espera 2");
        Assert.Equal(-630f, Posicao("conqBox19").y);
    }

    [Fact]
    public void PausaMostraAsMetasEParaTempoEArremessos()
    {
        Faz("toque tema0", "espera 1");
        Assert.Contains("mostra telaPause", Faz("toque btPause"));
        Assert.Contains("texto conq0/textoConq0: " + Conquistas.conquistas[Est.conquistasAtuais[0]]["nome"], Motor.saida);
        // While paused, the question timer does not change and drags launch no ball. Both work
        // again after btContinuar.
        float tempo = Est.main.timePergunta;
        Assert.False(Lancou(Faz("espera 1", "arrasta 320")));
        Assert.Equal(tempo, Est.main.timePergunta);
        Assert.Contains("esconde telaPause", Faz("toque btContinuar"));
        Assert.True(Lancou(Faz("arrasta 320")));
        Assert.True(Est.main.timePergunta < tempo);
        Faz("toque inicial_treino");
        // In training the pause screen shows an empty goal text.
        Assert.Contains("texto conq0/textoConq0: ", Faz("toque btPause"));
    }

    [Fact]
    public void RankingMostraOTopoEALinhaDoJogador()
    {
        // With three players, the player is third: row 2 gets the highlighted sprite and row 3 has
        // an empty position.
        servidor.Semeia("Ana", 900);
        servidor.Semeia("Bia", 500);
        PlayerPrefs.SetInt("id", servidor.Semeia("Eu", 300));
        PlayerPrefs.SetString("nomeFacebook", "Eu");
        string[] linhas = Faz("toque inicial_ranking", "espera 0.1");
        Assert.Contains("analytics: evento Ranking", linhas);
        Assert.Contains("texto boxRank0/nomeT: Ana", linhas);
        Assert.Contains("texto boxRank1/pontosT: 500", linhas);
        Assert.Contains("sprite ranks/boxRank2: campo-ranking-eu", linhas);
        Assert.Contains("texto boxRank3/posT: ", linhas);
        // Nine more players with 400 to 408 points push the player, at 300, to twelfth place. That
        // row is then shown in box 9 with position 12.
        for (int i = 0; i < 9; i++) servidor.Semeia("J" + i, 400 + i);
        linhas = Faz("toque inicial_ranking", "espera 0.1");
        Assert.Contains("sprite ranks/boxRank9: campo-ranking-eu", linhas);
        Assert.Contains("texto boxRank9/posT: 12", linhas);
        Assert.Contains("texto boxRank9/nomeT: Eu", linhas);
    }

    [Fact]
    public void FacebookEntraESaiSoComSim()
    {
        // Logging in saves the e-mail and name, gets an id from the server that equals Est.id, and
        // stores idFacebook 1001 on the server.
        Assert.Contains("sprite btFace: BTN-facebook_out", Faz("toque btFace", "espera 0.1"));
        Assert.Equal("jogador@example.com", PlayerPrefs.GetString("emailFacebook"));
        Assert.Equal("Jogador", PlayerPrefs.GetString("nomeFacebook"));
        int id = PlayerPrefs.GetInt("id");
        Assert.Equal(id, Est.id);
        Assert.Equal("1001", servidor.jogadores[id].idFacebook);
        // Logging out asks for confirmation. "nao" keeps everything, and "sim" clears idFacebook
        // and sets both the saved id and Est.id to 0.
        Assert.Contains("diálogo: Tem certeza que deseja sair do facebook? [Ok / Cancelar]", Faz("toque btFace"));
        Faz("dialogo nao");
        Assert.Equal("1001", PlayerPrefs.GetString("idFacebook"));
        Assert.Contains("sprite btFace: BTN-facebook", Faz("toque btFace", "dialogo sim"));
        Assert.Equal("", PlayerPrefs.GetString("idFacebook"));
        Assert.Equal(0, PlayerPrefs.GetInt("id"));
        Assert.Equal(0, Est.id);
    }

    [Fact]
    public void FacebookFalhaAntesDoSdkOuSemEmail()
    {
        // A failed login saves no idFacebook. With faceInit false, no login happens. A profile
        // without an e-mail saves "privado".
        FB.falhaProximoLogin = true;
        Faz("toque btFace", "espera 0.1");
        Assert.Equal("", PlayerPrefs.GetString("idFacebook"));
        Est.faceInit = false;
        Faz("toque btFace", "espera 0.1");
        Assert.False(FB.IsLoggedIn);
        Est.faceInit = true;
        FB.perfil = new System.Collections.Generic.Dictionary<string, string> { { "id", "2002" }, { "name", "Sem Email" } };
        Faz("toque btFace", "espera 0.1");
        Assert.Equal("privado", PlayerPrefs.GetString("emailFacebook"));
    }

    [Fact]
    public void CompartilharEntraAntesEPublicaOsPontos()
    {
        // Sharing logs in first and then publishes the points once; each later tap publishes
        // exactly once.
        Est.pontos = 250;
        string[] linhas = Faz("toque btShare", "espera 0.2");
        Assert.Contains("sprite btFace: BTN-facebook_out", linhas);
        Assert.Single(linhas, "publicado no Facebook: Quiz de Basquete | Acerte a cesta certa! | Fiz 250 pontos no Quiz de Basquete! | https://example.com/quiz-basquete");
        Assert.Single(Faz("toque btShare", "espera 0.2"), l => l.StartsWith("publicado"));
    }

    [Fact]
    public void MenuSincronizaComOServidor()
    {
        // The values after the name are the player's goal ids on the server. The menu keeps the
        // larger score (900 over 300), and both sides end with the union of goals, {2,5} with
        // {5,7} giving 2, 5 and 7.
        int id = servidor.Semeia("Ana", 900, 2, 5);
        PlayerPrefs.SetInt("id", id);
        PlayerPrefs.SetInt("pontos", 300);
        PlayerPrefs.SetInt("conq5", 1);
        PlayerPrefs.SetInt("conq7", 1);
        string[] linhas = Faz("toque btMenu", "espera 0.1");
        Assert.Contains("analytics: evento Inicial", linhas);
        Assert.Contains("mostra telaInicial", linhas);
        Assert.Equal(900, PlayerPrefs.GetInt("pontos"));
        Assert.Equal(new[] { 2, 5, 7 }, Enumerable.Range(0, 20).Where(i => PlayerPrefs.GetInt("conq" + i) == 1));
        Assert.Equal(new[] { 2, 5, 7 }, servidor.jogadores[id].conquistas);
    }

    [Fact]
    public void MenuSemContaMantemOsDadosLocais()
    {
        // Without a saved id, the menu leaves the local score and goals unchanged.
        PlayerPrefs.SetInt("pontos", 300);
        PlayerPrefs.SetInt("conq3", 1);
        Assert.Contains("mostra telaInicial", Faz("toque btMenu", "espera 0.1"));
        Assert.Equal(300, PlayerPrefs.GetInt("pontos"));
        Assert.Equal(1, PlayerPrefs.GetInt("conq3"));
    }

    [Fact]
    public void TemaEspanholTrocaImagensEVozes()
    {
        // Theme 16 switches the images to their Spanish versions, hit sounds ending in "s" and the
        // Spanish distance alert. Starting theme 0 from the menu switches back to English.
        string[] linhas = Faz("toque tema16", "espera 1");
        Assert.Contains("analytics: evento Spanish", linhas);
        Assert.Contains("sprite telaGameOver/esgotado: tempo-esgotado_es", linhas);
        Assert.Contains("sprite telaInicial/inicial_treino: practica", linhas);
        Assert.Contains(Lanca(Est.respCerta), l => l.StartsWith("som acerto") && l.EndsWith("s"));
        Assert.Contains("sprite telaAlerta/alerta: muy-cerca", Faz("camera 10"));
        linhas = Faz("camera 20", "toque btPause", "toque btMenu", "espera 0.5", "toque tema0");
        Assert.Contains("sprite telaInicial/inicial_treino: training", linhas);
        Assert.Contains("sprite telaGameOver/esgotado: tempo-esgotado_us", linhas);
    }

    [Fact]
    public void SemFocoOJogoParaAtrasDaTela()
    {
        // Losing focus moves telaFocus to (0, 0, -20) and freezes the timer. Regaining focus moves
        // it away and the timer runs again.
        Faz("toque tema0", "espera 1", "foco 0");
        Assert.Equal(new Vector3(0, 0, -20), Posicao("telaFocus"));
        float tempo = Est.main.timePergunta;
        Faz("espera 1");
        Assert.Equal(tempo, Est.main.timePergunta);
        Faz("foco 1");
        Assert.NotEqual(new Vector3(0, 0, -20), Posicao("telaFocus"));
        Assert.True(Est.main.timePergunta < tempo);
    }

    [Fact]
    public void PertoDemaisAvisaERecusaArremessos()
    {
        Faz("toque tema0", "espera 1");
        // At camera distance 10, the alert moves to z -20 and drags are refused. At 11.6 a drag
        // launches the ball again.
        Assert.Contains("sprite telaAlerta/alerta: very-close", Faz("camera 10"));
        Assert.Equal(new Vector3(0, 0, -20), Posicao("telaAlerta"));
        Assert.False(Lancou(Faz("arrasta 320")));
        Faz("camera 11.6");
        Assert.True(Lancou(Faz("arrasta 320")));
    }

    [Fact]
    public void TeclaZZeraOsPontos()
    {
        PlayerPrefs.SetInt("pontos", 500);
        Est.pontos = 300;
        // Z sets both the current points and the saved points to 0.
        Faz("tecla Z");
        Assert.Equal(0, Est.pontos);
        Assert.Equal(0, PlayerPrefs.GetInt("pontos"));
    }

    [Fact]
    public void AnalyticsRegistraASessao()
    {
        // Theme 15 logs the Spanish event, and after a 22-second wait GameOver is logged before
        // theme 0 starts. Motor.Encerra adds the session-end event. Substring(11) removes the 11
        // characters of "analytics: ".
        Faz("toque inicial_conquistas", "toque inicial_ranking", "toque btMenu", "toque tema15", "espera 22", "toque tema0");
        Motor.Encerra();
        Assert.Equal(new[] { "início da sessão", "evento AbrirJogo", "evento Conquistas", "evento Ranking", "evento Inicial", "evento Spanish", "evento Jogo", "evento GameOver", "evento English", "evento Jogo", "fim da sessão" },
            Motor.saida.Where(l => l.StartsWith("analytics: ")).Select(l => l.Substring(11)));
    }

    [Fact]
    public void ClienteDoServidorRespondeOuRegistraAFalha()
    {
        int id = servidor.Semeia("Ana", 900);
        string resposta = null;
        // A request to a running server calls the callback within 0.1 seconds. After Para, the
        // callback is never called and a log line names the action.
        Est.server.Send(new RankProt<int, int, int>(id, 1, 0), r => resposta = r);
        Faz("espera 0.1");
        Assert.Equal("Ana,900$%1%1", resposta);
        servidor.Para();
        resposta = null;
        Est.server.Send(new Conectarse_Localhost(id, 0, "", 0), r => resposta = r);
        Faz("espera 0.1");
        Assert.Null(resposta);
        Assert.Contains(Motor.saida, l => l.StartsWith("log: Server ") && l.Contains("acao=Conectarse_Localhost"));
    }

    [Fact]
    public void SoArrastaNaAreaDeJogoEAForcaTemLimite()
    {
        Faz("toque tema0", "espera 1");
        // Drags given these extra coordinates launch nothing. A drag of 2000 is capped at a force
        // of 1500 and counted in numForcaMaxima, while a drag of 620 is not counted.
        Assert.False(Lancou(Faz("arrasta 300 360 1100")));
        Assert.False(Lancou(Faz("arrasta 300 100 384")));
        Assert.Contains("bola lançada com força (0.0, 0.0, 1500.0)", Faz("arrasta 2000"));
        Assert.Equal(1, Est.numForcaMaxima);
        Faz("espera 1", "arrasta 620");
        Assert.Equal(1, Est.numForcaMaxima);
    }

    [Fact]
    public void EstrelasAcendemComUmaDuasETresVezesAMeta()
    {
        Faz("toque tema0", "espera 1");
        string[] estrelas = { "sprite star0: estrela-acesa", "sprite star1: estrela-acesa", "sprite star2: estrela-acesa" };
        // Each right answer lights the next star, 0 then 1 then 2, and numEstrelas[0] reaches 3
        // for theme 0.
        for (int i = 1; i <= 3; i++)
        {
            int antes = Motor.saida.Count;
            Certo();
            Assert.Equal(estrelas[i - 1], Motor.saida.Skip(antes).Single(l => l.StartsWith("sprite star")));
        }
        Assert.Equal(3, Est.numEstrelas[0]);
    }

    [Fact]
    public void CadaTipoDeMetaContaOQueDeve()
    {
        Faz("toque tema0", "espera 1");
        Metas(9, 16, 17);
        // Goals 9, 16 and 17: four drags of 300 win nothing, and one capped drag wins 9 and 16.
        for (int i = 0; i < 4; i++) Faz("espera 1", "arrasta 300");
        Assert.Equal("NNN", Ganhas());
        Faz("espera 1", "arrasta 2000");
        Assert.Equal("SSN", Ganhas());

        // Each block starts the theme again before Metas, so earlier answers do not count toward
        // the new goals.
        Faz("toque tema0", "espera 1");
        // Goals 0, 3 and 15: right, wrong, wrong, right, right wins goal 0. Then wrong, right,
        // right wins goal 3, and one more right answer wins goal 15.
        Metas(0, 3, 15);
        Certo();
        Errado();
        Errado();
        Certo();
        Certo();
        Assert.Equal("SNN", Ganhas());
        Errado();
        Certo();
        Certo();
        Assert.Equal("SSN", Ganhas());
        Certo();
        Assert.Equal("SSS", Ganhas());

        Faz("toque tema0", "espera 1");
        Metas(4, 6, 11);
        Certo();
        Certo();
        Assert.Equal("SNN", Ganhas());
        Certo();
        Assert.Equal("SSS", Ganhas());

        Faz("toque tema0", "espera 1");
        // Goals 13, 12 and 14: four right answers, a new question, then four more win nothing. The
        // fifth right answer wins 13 and 12, and the sixth wins 14.
        Metas(13, 12, 14);
        for (int i = 0; i < 4; i++) Certo();
        Est.main.NovaPergunta();
        for (int i = 0; i < 4; i++) Certo();
        Assert.Equal("NNN", Ganhas());
        Certo();
        Assert.Equal("SSN", Ganhas());
        Certo();
        Assert.Equal("SSS", Ganhas());
    }
}
