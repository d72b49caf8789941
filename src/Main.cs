/*
 * Runs an augmented-reality basketball quiz: the player picks a theme, each question shows three
 * answer baskets, and dragging upward on the screen sets the force of a ball thrown at them. Start
 * loads sounds and finds scene objects, then Menu shows the title screen; EscolhaTema must run
 * before StartGame so that the question pool and language exist, and NovaPergunta then chains each
 * question through timed callbacks. Update reads the drag, runs the 20-second question timer and
 * advances or ends the game, while Acertou scores hits and feeds the achievement checks. Facebook
 * login and sharing, server score sync and Flurry events sit beside that loop. Most shared state
 * lives in static fields on Est.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.Security.Cryptography;
using System.Text;

public class Main : MonoBehaviour {

	public GameObject ball;
	Transform pontoJogar;
	GameObject currentBall;
	Transform barBall;
	tk2dClippedSprite barClipped;
	tk2dSprite alerta;
	
	Transform ImageTarget;
	
	float force;
	
	public float pontosLevel;
	public float timePergunta = -1;
	public bool pertoDemais;
	
	public bool endBolas = true;
	
	//vars
	bool gameStarted;
	/// <summary>
	/// Sound clips keyed by name; Acertou builds keys such as "acerto3s" from a random number and a
	/// Spanish suffix, so every such combination must be loaded in Start.
	/// </summary>
	Hashtable audios;
	/// <summary>
	/// Indices of the current theme's questions not yet asked in this game; NovaPergunta removes
	/// each index it draws, so a question is not repeated.
	/// </summary>
	List<int> listaPerguntas;
	
	/// <summary>
	/// Filled by ReposCestas and then copied onto the three basket transforms in cestas.
	/// </summary>
	Vector3[] posCestas = new Vector3[3];
	Quaternion[] rotCestas = new Quaternion[3];
	Transform[] cestas = new Transform[3];
	GameObject[] redes = new GameObject[3];
	
	/// <summary>
	/// Screen point where the current drag began; Vector3.zero means no drag is in progress.
	/// </summary>
	Vector3 pontoStart = Vector3.zero;
	
	GameObject btFace;
	GameObject btMarker;
	GameObject btHelp;
	
	int lingua;
	
	public bool entrarRanking;
	
	public bool tentouPublicar;

	//Analytics
	String FLURRY_API = "YOUR_FLURRY_API_KEY";
	// Constrói lista de eventos para registrar

	public Dictionary<Eventos, string> _eventos = new Dictionary<Eventos, string>() {
		{ Eventos.AbrirJogo, "AbrirJogo" },
		{ Eventos.Ranking, "Ranking" },
		{ Eventos.Conquistas, "Conquistas" },
		{ Eventos.English, "English" },
		{ Eventos.Spanish, "Spanish" },
		{ Eventos.Jogo, "Jogo" },
		{ Eventos.GameOver, "GameOver" },
		{ Eventos.Inicial, "Inicial" }
	};

	/// <summary>
	/// Column 0 holds the English sprite and column 1 the Spanish one, chosen by lingua. Rows 0 to
	/// 10 pair by index with traducoesObj; rows 11 and 12 are used directly for the distance
	/// warning.
	/// </summary>
	List<string[]> traducoesImg = new List<string[]>() {
		new string[] {"tempo-esgotado_us", "tempo-esgotado_es" },
		new string[] {"proxima-pergunta_us", "proxima-pergunta_es" },
		new string[] {"erro-codigo_us", "erro-codigo_es" },
		new string[] {"box-final_us", "box-final_es" },
		new string[] {"aviso-inicial_us", "aviso-inicial_es" },
		new string[] {"tela_pause_us", "tela_pause_es" },
		new string[] {"achievements", "nome_logros" },
		new string[] {"nome_ranking", "clasificacion" },
		new string[] {"training", "practica" },
		new string[] {"conquistas_us", "conquistas_es" },
		new string[] {"ranking", "ranking_es" },
		new string[] {"very-close", "muy-cerca" },
		new string[] {"very-far", "muy-lejos" },
	};
	
	/// <summary>
	/// Scene object names whose sprite translate swaps for the row at the same index in
	/// traducoesImg.
	/// </summary>
	string[] traducoesObj = new string[]{ 
		"esgotado", 
		"prox", 
		"alerta", 
		"boxFinal", 
		"fundoAlerta", 
		"boxPause", 
		"inicial_conquistas", 
		"inicial_ranking", 
		"inicial_treino", 
		"conqTitle", 
		"rankTitle",
	};

	#region Facebook


    void OnInitComplete()
    {
		// ConectarFace checks this flag, so no login is tried before the SDK reports it is ready.
		Est.faceInit = true;
    }

	public void ConectarFace() {
		if ( !Est.faceInit ) return;
		// On success the chain runs through LoginCallback, CallbackNome and the server call that
		// stores the player id.
		FB.Login("", LoginCallback );
	}

	void LoginCallback(FBResult result) {
		if (result.Error != null) {
			return;
		}
		
		if (FB.IsLoggedIn) {
			FB.API ("me", Facebook.HttpMethod.GET, CallbackNome);			
		}
	}

    

	private void CallbackNome(FBResult result) {
		if (!string.IsNullOrEmpty(result.Error)) {
			UnityEngine.Debug.Log("CallbackNome Error Response:" + result.Error);
			return;
		}
		
		// Stores the profile in PlayerPrefs first and then sends it back out of PlayerPrefs, so
		// the server gets the same values that are kept for later launches; a hidden email is
		// saved as "privado".
		Dictionary<string, object> dict = Json.Deserialize(result.Text.Trim()) as Dictionary<string, object>;
		PlayerPrefs.SetString("idFacebook", dict["id"].ToString());
		if (dict.ContainsKey ("email")) {			
			PlayerPrefs.SetString("emailFacebook", dict["email"].ToString());
		}
		else {
			PlayerPrefs.SetString("emailFacebook", "privado");
		}
		PlayerPrefs.SetString("nomeFacebook", dict["name"].ToString());
		UnityEngine.Debug.Log ("CallbackNome nomeFacebook:"+ dict["name"].ToString());
		
		Est.faceMe = true;
		UnityEngine.Debug.LogWarning ("tentouPublicar "+tentouPublicar);
		Est.server.Send(
			new Conectarse_Facebook(
				PlayerPrefs.GetString("idFacebook"),
				PlayerPrefs.GetString("emailFacebook"),
				PlayerPrefs.GetString("nomeFacebook"),
				Est.tema
			),
			(string resp)=>{
				UnityEngine.Debug.LogWarning("ConectarFacebook : "+resp);
				// The server answers with the player id as plain text; it becomes the id for later
				// score saves.
				PlayerPrefs.SetInt("id", int.Parse(resp));
				Est.id = int.Parse(resp);	
				GameObject.Find("btFace").GetComponent<tk2dSprite>().SetSprite("BTN-facebook_out");
				// Completes a share that was requested before the player was logged in.
				if ( tentouPublicar ) ShareFacebook();
			}
		);		
	}

	public void ShareFacebook() {
		UnityEngine.Debug.LogWarning("ShareFacebook "+Est.faceMe);
		// Left true until the server answers, so if login is needed first CallbackNome sees it and
		// calls this method again.
		tentouPublicar = true;
		if ( Est.faceMe ) {
			Est.server.Send(
				new Facebook_Personalizar("gartetec"),
				(resp)=> {
					UnityEngine.Debug.LogWarning("USERID "+FB.UserId+" resp "+resp);
					tentouPublicar = false;
					Dictionary<string, object> dict = Json.Deserialize(resp.Trim()) as Dictionary<string, object>;
					string link = dict["link"].ToString();
					FB.Feed(toId: "", link: link,
						linkName: dict["linkName"].ToString(),
						linkCaption: dict["linkCaption"].ToString(),
						linkDescription: dict["linkDescription"].ToString().Replace("[@@@]",Est.pontos.ToString()),
						picture: dict["picture"].ToString(),
						mediaSource: "",
						actionName: "",
						actionLink: "",
						reference: "", properties: null, callback: LogCallbackShare);
				}
			);
			
		}
		else {
			ConectarFace();
		}
	}
	public void LogCallbackShare(FBResult response) {
		UnityEngine.Debug.Log(response.Text);
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	#endregion

	void Awake() {
		if ( !Est.faceInit ){
			// Init runs once per session; later loads of this scene see Est.faceInit already set
			// and skip it.
			FB.Init(OnInitComplete, OnHideUnity);
		}	
		btFace = GameObject.Find("btFace");
		btMarker = GameObject.Find("btMarker");
		btHelp = GameObject.Find("btHelp");

		Est.main = this;
		
		// Gives 0 when no id was stored, which Start reads as no known player.
		Est.id = PlayerPrefs.GetInt("id");
	}

	
	// Use this for initialization
	void Start () {

		// Only on the first launch: shows the help screen three seconds later.
		if ( !PlayerPrefs.HasKey("primeiraVez")) {
			PlayerPrefs.SetInt("primeiraVez", 1);
			PlayerPrefs.Save();
			setTimeout(()=>{
				Est.inter.mostraHelp();
			},3f);
		}
		
		DialogManager.Instance.SetLabel("Ok", "Cancelar", "Sair");
		
		// -1 means no theme chosen; StartGame asks the first question only when a theme is set.
		Est.tema = -1;
		print("TEMA >> "+Est.tema);
		
		pontoJogar = GameObject.Find("pontoJogar").transform;
		
		barBall = GameObject.Find("barBall").transform;
		barClipped = GameObject.Find("barClipped").GetComponent<tk2dClippedSprite>();
		
		ImageTarget = GameObject.Find("chao").transform;
		
		alerta = GameObject.Find("alerta").GetComponent<tk2dSprite>();
		
		//Sons
		audios = new Hashtable();
		audios.Add("bolaLancada", Resources.Load("Sons/bolaLancada"));
		audios.Add("bolaQuickBt", Resources.Load("Sons/bolaQuickBt"));
		audios.Add("bolaRede", Resources.Load("Sons/bolaRede"));
		audios.Add("intro", Resources.Load("Sons/intro"));
		audios.Add("FimTempo", Resources.Load("Sons/FimTempo"));
		audios.Add("trilhaJogo", Resources.Load("Sons/trilhaJogo"));
		audios.Add("trilhaMenus", Resources.Load("Sons/trilhaMenus"));
		
		audios.Add("acerto1", Resources.Load("Sons/acerto1"));		
		audios.Add("acerto2", Resources.Load("Sons/acerto2"));		
		audios.Add("acerto3", Resources.Load("Sons/acerto3"));		
		audios.Add("acerto4", Resources.Load("Sons/acerto4"));		
		
		audios.Add("erro1", Resources.Load("Sons/erro1"));		
		audios.Add("erro2", Resources.Load("Sons/erro2"));		
		audios.Add("erro3", Resources.Load("Sons/erro3"));		
		
		audios.Add("acerto1s", Resources.Load("Sons/acerto1s"));		
		audios.Add("acerto2s", Resources.Load("Sons/acerto2s"));		
		audios.Add("acerto3s", Resources.Load("Sons/acerto3s"));		
		audios.Add("acerto4s", Resources.Load("Sons/acerto4s"));		
		
		audios.Add("erro1s", Resources.Load("Sons/erro1s"));		
		audios.Add("erro2s", Resources.Load("Sons/erro2s"));		
		audios.Add("erro3s", Resources.Load("Sons/erro3s"));		
		
		for ( int i = 0; i < cestas.Length; i++) {
			// The baskets are scene objects named "0", "1" and "2".
			cestas[i] = GameObject.Find(i.ToString()).transform;
		}
		
		ReposCestas();
		
		
		//Face
		if (PlayerPrefs.GetString("idFacebook") == string.Empty) {
			if ( PlayerPrefs.GetInt("primeiravez") == 0 ){
				PlayerPrefs.SetInt("primeiravez", 1);
				
				
			}			
		}
		else {
			btFace.GetComponent<tk2dSprite>().SetSprite("BTN-facebook_out");
		}
		
		//Sons
		if ( PlayerPrefs.GetInt("desejaSom") == 1) {
			// A stored desejaSom of 1 means muted: the button shows the off sprite and all audio
			// is silenced.
			GameObject.Find("btSom").GetComponent<tk2dSprite>().SetSprite("BTN-som-off");
			AudioListener.volume = 0;
		}
		
		
		FlurryAgent.Instance.onStartSession(FLURRY_API);
		// An id of 0 means not logged in, so Flurry gets no user id.
		if (Est.id != 0) FlurryAgent.Instance.setUserID(Est.id.ToString());

		RegistrarEvento(Eventos.AbrirJogo);
		Menu();
		
	}
	
	public void DeslogarFacebook ()
	{	
		DialogManager.Instance.ShowSelectDialog("Tem certeza que deseja sair do facebook?", 
			(bool result) => {
				// Clears the stored player id and Facebook profile so the next launch starts
				// logged out.
				if(result) {
					PlayerPrefs.SetInt("id", 0);
					Est.id = 0;
					PlayerPrefs.SetString("idFacebook", string.Empty);
					PlayerPrefs.SetString("emailFacebook", string.Empty);
					PlayerPrefs.SetString("nomeFacebook", string.Empty);
					btFace.GetComponent<tk2dSprite>().SetSprite("BTN-facebook");
					FB.Logout ();
				}
			}
		);
    }

	
	public void Logar() {
		Est.server.Send(
			new Conectarse_Localhost(
				PlayerPrefs.GetInt("id", 0),
				PlayerPrefs.GetInt("pontos", 0),
				GeraListaConquistas(),
				PlayerPrefs.GetInt("tema")
			),
			(string resp) => {
				Debug.LogWarning("logar : "+resp);
				// The response is fields split by '#': field 1 is the server's score and field 2
				// the achievement list in the format made by GeraListaConquistas.
				string[] parts = resp.Split('#');								
				int pontosPart = int.Parse(parts[1]);
				// The higher of the local and server scores is kept.
				if (pontosPart > PlayerPrefs.GetInt("pontos", 0)) {
					PlayerPrefs.SetInt("pontos", pontosPart);											
				}
				AtualizaConquistas(parts[2]);

				Menu();
			}
        );        
	}

	public void SendScore() {
		Debug.Log("Save the game " + PlayerPrefs.GetInt("id", 0) + " - " + PlayerPrefs.GetInt("pontos", 0));
		Est.server.Send(
			new Save_Jogo(
				PlayerPrefs.GetInt("id", 0),
				PlayerPrefs.GetInt("pontos", 0),
				GeraListaConquistas(),
				Est.tema
			),
			(string resp) => {
				Debug.LogWarning("SendScore : "+resp);
			}
        );
    }

	
	//Ativa a telaInicial, action Aparece
	public void Menu()
	{
		// Undoes what StartGame hides: the Facebook button is shown by scale and the help and
		// marker buttons by activation.
		btFace.transform.localScale = Vector3.one;
		btHelp.SetActive(true);
		btMarker.SetActive(true);
		
		Unpause();
		Est.tema = -1;
		
		Est.inter.hideElement("telaFinal", 1f);
		Est.inter.showElement("telaInicial", 1.3f);
		
		GameObject.Find("telaInicial").transform.localPosition = new Vector3(0,0,-90f);
		
		Est.tela = "inicial";
		
		gameStarted = false;
		// With gameStarted false Update stops after its first check, and a ball callback still
		// pending finds endBolas true and makes no new ball.
		endBolas = true;
		
		// Music is staggered: intro at 0.2 s, a ball sound at 2.6 s, then the menu track at 3.5 s.
		setTimeout(()=>{
			Est.inter.audio.clip = (AudioClip)audios["intro"];
			Est.inter.audio.Play();
		}, 0.2f);
		
		setTimeout(()=>{
			audio.PlayOneShot(audios["bolaQuickBt"] as AudioClip);		
		}, 2.6f);
		
		setTimeout(()=>{
			Est.inter.audio.clip = (AudioClip)audios["trilhaMenus"];
			Est.inter.audio.Play();
		}, 3.5f);
		
	}
	
	public void EscolhaTema(int t) {
		Est.tema = t;
		
		// Themes 15 to 17 are the Spanish ones. They switch the sprites and sounds to Spanish, the
		// others switch them back to English, and lingua selects the column in traducoesImg.
		bool spanish = Est.tema == 15 || Est.tema == 16 || Est.tema == 17;
		
		if(spanish){
			translate(1);
			lingua = 1;
			RegistrarEvento(Eventos.Spanish);
		}else{
			translate(0);
			lingua = 0;
			RegistrarEvento(Eventos.English);
		}
		
		print("EscolhaTema "+Est.tema);
		PlayerPrefs.SetInt("tema", t);
		listaPerguntas = new List<int>();
		// Refills the pool with every question index of the theme, e.g. a theme of 12 questions
		// gives 0 to 11.
		for (int i = 0; i < Perguntas.perguntas[Est.tema].Length; i++) {
			listaPerguntas.Add(i);
		}
	}
	
	public void StartGame()
	{
		btFace.transform.localScale = Vector3.zero;
		btHelp.SetActive(false);
		btMarker.SetActive(false);
		
		RegistrarEvento(Eventos.Jogo);
		
		Est.numPergunta = 0;
		Est.pontos = 0;
		Est.tela = "game";
		
		endBolas = false;
		gameStarted = true;
		
		pontoStart = Vector3.zero;
		
		// Moves the final screen far out of view instead of deactivating it.
		GameObject.Find("telaFinal").transform.position = Vector3.one * 9999f;
		
		// In training one ball is created with no question or timer, and the answer labels and
		// basket pictures are blanked.
		if (Est.treino) {
			CriaBola();
			
			Est.inter.hideElement("boxPergunta", 1f);
			for ( int i = 0; i < 3; i++) {
				// Spaces the three stars evenly: local x of about 145, 289 and 434.
				GameObject.Find("star"+i).transform.localPosition = new Vector3(((i+1f)/3f) * 434f, 0,0);
				GameObject.Find("star"+i).GetComponent<tk2dSprite>().SetSprite("estrela-apagada");
				
				tk2dTextMesh t = GameObject.Find("textoResposta"+(i+Est.respCerta)%3).GetComponent<tk2dTextMesh>();
				Transform f = GameObject.Find("cestaTelao"+(i+Est.respCerta)%3).transform;
				t.text = string.Empty;
				f.renderer.material.mainTexture = null;
			}
		}
		else {
			Est.conquistasAtuais = new int[3];
			Est.conquistasAtuaisVencidas = new bool[3];
			// Picks three challenges by stepping 1 to 3 places ahead with wrap-around, e.g. with
			// 10 challenges a start of 8 plus 2 wraps to 0 and then plus 3 gives 3.
			int i = UnityEngine.Random.Range(0, Conquistas.conquistas.Length);
			for ( int j = 0; j < 3; j++ ){
				GameObject.Find("star"+j).GetComponent<tk2dSprite>().SetSprite("estrela-apagada");
				Est.conquistasAtuais[j] = i;
				Est.conquistasAtuaisVencidas[j] = false;
				i += UnityEngine.Random.Range(1, 4);
				if ( i >= Conquistas.conquistas.Length ) i -= Conquistas.conquistas.Length;
			}
			//numAcertos, numErros etc
			Est.numAcertos = new List<int>();
			Est.numErros = new List<int>();
			Est.numEstrelas = new List<int>();
			Est.numPontos = new List<int>();
			Est.numLancamentos = new List<int>();
			Est.numAcertosSeguidos = Est.numForcaMaxima = 0;
			
			Est.inter.updateTelaPause();
			
			Est.inter.audio.clip = (AudioClip)audios["trilhaJogo"];
			Est.inter.audio.Play();
			// Without a theme no question is asked.
			if ( Est.tema != -1) NovaPergunta();
		}
	}
	
	public void NovaPergunta() {
			
		if ( Est.treino ) return;
		if ( !gameStarted ) return;
		Est.numPergunta ++;
		Est.tempPontos = 0;
		// Opens the question; endBolas becomes true again only when the question timer runs out in
		// Update.
		endBolas = false;
		
		Est.numAcertos.Add(0);
		Est.numErros.Add(0);
		Est.numEstrelas.Add(0);
		GameObject.Find("telaFinal").transform.position = Vector3.one * 9999f;
		Est.numPontos.Add(0);
		Est.numLancamentos.Add(0);
		
		int i = UnityEngine.Random.Range(0, listaPerguntas.Count);
		int idP = listaPerguntas[i];
		listaPerguntas.RemoveAt(i);
		Debug.LogWarning("Est.tema "+Est.tema+" Perguntas.perguntas[Est.tema] "+Perguntas.perguntas[Est.tema].Length +" idP "+idP);
		string[] pergunta = Perguntas.perguntas[Est.tema][idP];
		// Picks the on-screen slot that will be correct; Acertou compares the hit basket with this
		// value.
		Est.respCerta = UnityEngine.Random.Range(0, 3);
		
		// Target score rises by 50 per question: question 1 needs 100 points, i.e. one hit, and
		// question 2 needs 150.
		pontosLevel = 50+Est.numPergunta * 50;
		
		for (i = 0; i < 3; i++) {
			GameObject.Find("star"+i).transform.localPosition = new Vector3(((i+1f)/3f) * 434f, 0,0);
			GameObject.Find("star"+i).GetComponent<tk2dSprite>().SetSprite("estrela-apagada");
		}
		
		setTimeout(()=>{
			tk2dTextMesh p = GameObject.Find("perguntaE").GetComponent<tk2dTextMesh>();
			Transform f = GameObject.Find("fotoPergunta").transform;
			// A '#' prefix means the question is an image: the text after '#' is a Resources path
			// loaded into the photo, and the text label is emptied.
			if (pergunta[0].StartsWith("#")) {
				p.text = string.Empty;
				f.localScale = Vector3.one * 148f;
				Debug.LogWarning("> "+pergunta[0].Split('#')[1].Trim());
				
				f.renderer.material.mainTexture = Resources.Load(pergunta[0].Split('#')[1].Trim(), typeof(Texture2D)) as Texture2D;
			}
			else {
				p.text = pergunta[0];
				f.localScale = Vector3.zero;
			}
		
			// Answer k (pergunta[k+1]) goes to slot (k + respCerta) % 3, so the first answer
			// always sits in the correct slot; e.g. with respCerta 2 the answers land in slots 2,
			// 0 and 1.
			for (i = 0; i < 3; i++) {
				//tela
				tk2dTextMesh t = GameObject.Find("textoResposta"+(i+Est.respCerta)%3).GetComponent<tk2dTextMesh>();
				Transform f2 = GameObject.Find("cestaTelao"+(i+Est.respCerta)%3).transform;
				
				Debug.LogWarning("i "+i+" "+pergunta[i+1]);
				
				if (pergunta[i+1].StartsWith("#")) {
					t.text = string.Empty;
					f2.renderer.material.mainTexture = Resources.Load(pergunta[i+1].Split('#')[1], typeof(Texture)) as Texture;
				}
				else {
					Debug.LogWarning(">>>>>>>>> "+pergunta[i+1] );
					t.text = pergunta[i+1];
					f2.renderer.material.mainTexture = null;
				}
			}
			Est.inter.showElement("boxPergunta", 1f);
				
			// The ball, basket layout and 20-second timer arrive 0.8 s after the question starts,
			// once the box is shown.
			setTimeout(()=> {					
				CriaBola();
				ReposCestas();
				timePergunta = 20f;
			}, 0.3f);		
		}, 0.5f);
		
	}
	
	void Update () {
		
		if ( Input.GetKeyDown(KeyCode.Z) ) {
			Est.pontos = 0;
			PlayerPrefs.SetInt("pontos", 0);
		}
		
		if ( !gameStarted ) return;
		
		// Each frame the alert and focus screens are pushed off-screen and brought back below only
		// if their condition still holds.
		Vector3 foraDaTela = Vector3.one * 99999f;	
		Est.inter.telaAlerta.localPosition = foraDaTela;		
		Est.inter.telaFocus.localPosition = foraDaTela;		
		
		if ( Est.paused ) {
			//nao executa nada;
		}
		else if ( !Est.onFocus ) {
			Est.inter.telaFocus.localPosition = new Vector3 (0,0,-20);
		}
		else {
			
			// Advances when the timer has ended, no balls are left and the target was reached;
			// endBolas is set false so this fires only once per question.
			if ( endBolas && Est.numBalls <= 0 && Est.tempPontos >= pontosLevel ) {
				Est.inter.hideElement("boxPergunta", 1f);
				endBolas = false;			
				
				
				setTimeout(()=>{
					Est.inter.showElement("telaProximaPergunta", 1f);
					setTimeout(()=>{
						NovaPergunta();
					}, 1.5f);
				}, 0.7f);
				
			}
			
				
			
			// Distance from this object to the ground target; below 11.5 the warning shows and
			// LancaBola refuses to throw.
			pertoDemais = Vector3.Distance(transform.position, ImageTarget.position) < 11.5f;
			
			if (pertoDemais) {
				Est.inter.telaAlerta.localPosition = new Vector3 (0,0,-20);
				alerta.SetSprite(traducoesImg[11][lingua]);
			}
			
			// A drag may only start below the top 20% and right of the left 20% of the screen, and
			// only while a ball is waiting.
			if (Input.mousePosition.y < Screen.height*0.8f) {
				if ( Input.mousePosition.x > Screen.width * 0.2f ) {
					if ( Input.GetMouseButtonDown(0) && currentBall ) {
						pontoStart = Input.mousePosition;
					}
				}
			}
			
			if ( Input.GetMouseButton(0) && pontoStart != Vector3.zero) {
				// Upward drag as a share of screen height, capped at 0.5; e.g. a drag of a quarter
				// of the height gives 0.25, the bar at y 0 and the clip half filled.
				force = Mathf.Clamp( (Input.mousePosition.y - pontoStart.y) / Screen.height, 0, 0.5f );
				barBall.localPosition = new Vector3(0, 640 * (force * 2f) - 320, -2f);
				barClipped.ClipRect = new Rect(0, 0, 1, force * 2f);
			}
			
			if ( Input.GetMouseButtonUp(0) && pontoStart != Vector3.zero) {
				LancaBola();
			}
			
			
			
			if ( timePergunta > 0 && Est.numPergunta > 0 ) {
				timePergunta -= Time.deltaTime;
				
				// When time runs out below the target, tempPontos is set to -10000 so the advance
				// check above cannot pass, and the game ends.
				if ( timePergunta <= 0 && !endBolas) {
					//TESTA
					endBolas = true;
					audio.PlayOneShot(audios["FimTempo"] as AudioClip);
					print(Est.tempPontos+" < "+pontosLevel);
					if (Est.tempPontos < pontosLevel) {
						Est.tempPontos = -10000;
						FimGame();
					}
					
				}
			}
		}
	}
	
	public void Pause(){
		print("pause");
		Est.paused = true;
		Est.inter.updateTelaPause();
		Est.inter.showElement("telaPause", 1f);
	}
	public void Unpause(){
		print("unpause");
		Est.paused = false;
		Est.inter.hideElement("telaPause", 1f);
	}
	
	public void Acertou(int r) {
		// Spanish themes 15 to 17 use the sound set whose names end in "s".
		string extraSpanish = (Est.tema == 15 || Est.tema == 16 || Est.tema == 17) ? "s" : string.Empty ;
		if ( Est.treino ) {
			audio.PlayOneShot(audios["acerto"+UnityEngine.Random.Range(1,5)+extraSpanish] as AudioClip);
			return;
		}
		
		// r is the slot of the basket that was hit, matched against the slot chosen in
		// NovaPergunta.
		if ( r == Est.respCerta ) { //ACERTOU
			Est.pontos += 100;
			Est.tempPontos += 100;
			
			// Per-question lists are indexed by numPergunta - 1, so NovaPergunta must have added
			// this question's entries first.
			Est.numAcertos[Est.numPergunta - 1] ++;
			Est.numPontos[Est.numPergunta - 1] = Est.tempPontos;
			TestaConquistasTipo("acertar");
			TestaConquistasTipo("pontos");
			TestaConquistasTipo("pontosP");
			Est.numAcertosSeguidos ++;
			TestaConquistasTipo("acertarS");
			
			Est.numEstrelas[Est.numPergunta - 1] = 0;
			// Stars light at 1, 2 and 3 times the target; e.g. question 1 (target 100) lights all
			// three at 300 points.
			if (Est.tempPontos >= pontosLevel) {
				GameObject.Find("star0").GetComponent<tk2dSprite>().SetSprite("estrela-acesa");
				Est.numEstrelas[Est.numPergunta - 1] ++;
			}
			
			
			if (Est.tempPontos >= pontosLevel*2f) {
				GameObject.Find("star1").GetComponent<tk2dSprite>().SetSprite("estrela-acesa");
				Est.numEstrelas[Est.numPergunta - 1] ++;
			}
			
			if (Est.tempPontos >= pontosLevel*3f) {
				GameObject.Find("star2").GetComponent<tk2dSprite>().SetSprite("estrela-acesa");
				Est.numEstrelas[Est.numPergunta - 1] ++;
			}
			TestaConquistasTipo("estrela");
			TestaConquistasTipo("estrelaP");
			
			
			// Callbacks compare the question number they were made with and do nothing once the
			// next question has started.
			int perguntaSalva = Est.numPergunta;

			setTimeout(()=>{
				if ( perguntaSalva != Est.numPergunta ) return;
				
				ReposCestas();
			}, 0.5f);
			
			Est.inter.boxPergunta.SetSprite("header-verde");

			audio.PlayOneShot(audios["acerto"+UnityEngine.Random.Range(1,5)+extraSpanish] as AudioClip);
		}
		else {
			Est.numErros[Est.numPergunta - 1] ++;
			TestaConquistasTipo("errar");
			Est.numAcertosSeguidos = 0;
			Est.inter.boxPergunta.SetSprite("header-vermelho");
			audio.PlayOneShot(audios["erro"+UnityEngine.Random.Range(1,4)+extraSpanish] as AudioClip);
		}

		setTimeout(()=>{
			// Restores the blue header 0.6 s after the green or red flash.
			Est.inter.boxPergunta.SetSprite("header-azul");
		}, 0.6f);
		
	}
	
	public void ErrouBola() {
		Est.numAcertosSeguidos = 0;
	}
	
	void LancaBola()
	{
		if ( !currentBall ) return;
		// Throwing is blocked while the device is too close to the target, as set each frame in
		// Update.
		if ( pertoDemais ) return;
		
		audio.PlayOneShot(audios["bolaLancada"] as AudioClip);
		
		if ( !Est.treino) {
			Est.numLancamentos[Est.numPergunta - 1] ++;
			TestaConquistasTipo("jogar");
			// Counts as maximum force when the drag was at or near the 0.5 cap.
			if ( force >= 0.49f) {
				Est.numForcaMaxima ++;
			}
			TestaConquistasTipo("forca");
		}
		
		// The ball is reparented to the ground target and handed to physics; the push scales with
		// force, at most 1500 at a force of 0.5.
		currentBall.transform.parent = ImageTarget;
		currentBall.rigidbody.isKinematic = false;		
		
		currentBall.rigidbody.AddForce(pontoJogar.forward * force * 3000);
		
		currentBall = null;
		
		int perguntaSalva = Est.numPergunta;
		// A new ball comes 0.75 s later unless the question changed or the time has run out.
		setTimeout(()=>{
			if ( perguntaSalva != Est.numPergunta ) return;
			if ( endBolas ) return;
			
			CriaBola();
		}, 0.75f);
		// Ends the drag so the next press must start a new one.
		pontoStart = Vector3.zero;
	}
	
	void CriaBola() {
		// The ball is a child of the throw point, so it follows the camera until LancaBola
		// detaches it.
		currentBall = Instantiate(ball, pontoJogar.position, pontoJogar.rotation) as GameObject;
		currentBall.transform.parent = pontoJogar;
		currentBall.transform.localEulerAngles = new Vector3(0, 90, 0);
	}
	
	void ReposCestas() {
		int p = 0;
		for (int i = 0; i < posCestas.Length; i++) {
			// x lies in -0.4..0.4, y in -0.25..0, and the tilt angle is a whole number from 60 to
			// 119.
			posCestas[i] = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(0f, -0.25f), 0);
			rotCestas[i] = Quaternion.Euler(UnityEngine.Random.Range(60, 120), -90, 90);
			//Soma distancia;
			for (int j = 0; j < i; j++) {
				// A basket closer than 0.23 to an earlier one stops the inner loop and, by
				// decrementing i, makes the outer loop redraw the same basket; after 250 such
				// clashes overlapping spots are kept.
				if ( Vector3.Distance(posCestas[i], posCestas[j]) < 0.23 ) {
					p++;
					j = i;
					if (p < 250) i --;
				}
			}
			
		}
		for (int i = 0; i < cestas.Length; i++) {
			cestas[i].localPosition = posCestas[i];
			cestas[i].localRotation = rotCestas[i];
		}
	}
		
    #region Conquistas

    void TestaConquistasTipo(string tipo) {
		for (int i = 0; i < Conquistas.conquistas.Length; i++) {
			// Checks every challenge of the given type; TestaConquistas ignores those that are not
			// among the game's three.
			if ((string)Conquistas.conquistas[i]["type"] == tipo) TestaConquistas(i);
		}		
	}
	
	void TestaConquistas(int codC) {
		Hashtable t;
		int n;
		int s;
		for(int i = 0; i < Est.conquistasAtuais.Length; i++) {
			// i is the challenge slot of this game, which GanhaConquista marks as won; each slot
			// is won at most once.
			if (Est.conquistasAtuais[i] == codC && !Est.conquistasAtuaisVencidas[i]) {
				t = Conquistas.conquistas[codC];
				// numA is the threshold; numB is how many recent questions the "P" types look back
				// over.
				n = (int)t["numA"]; 
				s = (int)t["numB"]; 
				int val = 0;
				switch((string)t["type"]) {
					case "acertar":
					
						// Totals cover every question asked so far, one list entry per question.
						for(int acerto = 0; acerto < Est.numPergunta; acerto++) {
							val += Est.numAcertos[acerto];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;
						
					case "errar":
					
						for(int errar = 0; errar < Est.numPergunta; errar++) {
							val += Est.numErros[errar];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;
						
					case "estrela":
					
						for(int estrela = 0; estrela < Est.numPergunta; estrela++) {
							val += Est.numEstrelas[estrela];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;
						
					case "pontos":
					
						for(int pontos = 0; pontos < Est.numPergunta; pontos++) {
							val += Est.numPontos[pontos];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;					
					
					case "jogar":
					
						for(int jogar = 0; jogar < Est.numPergunta; jogar++) {
							val += Est.numLancamentos[jogar];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;					
						
					case "estrelaP":
					
						// Sums only the last numB questions, skipping indices before the first
						// question; e.g. numA 6 with numB 2 needs three stars on both of the last
						// two questions.
						for(int estrelaP = 0; estrelaP < s; estrelaP++) {
							if (Est.numPergunta - 1 - estrelaP >= 0 ) val += Est.numEstrelas[Est.numPergunta - 1 - estrelaP];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;
						
					case "pontosP":
					
						for(int pontosP = 0; pontosP < s; pontosP++) {
							if (Est.numPergunta - 1 - pontosP >= 0 ) val += Est.numPontos[Est.numPergunta - 1 - pontosP];
						}
						if ( val >= n ) {
							GanhaConquista(i);
						}					
						break;						
						
					case "acertarS":
					
						if ( Est.numAcertosSeguidos >= n ) {
							GanhaConquista(i);
						}					
						break;
						
					case "forca":
					
						if ( Est.numForcaMaxima >= n ) {
							GanhaConquista(i);
						}					
						break;
					
				}
			}
			
		}
	}

    #endregion

	public void FimGame(){
		RegistrarEvento(Eventos.GameOver);
		Est.inter.hideElement("boxPergunta", 1f);
		Est.inter.showElement("telaGameOver", 1f);
		
		
		for(int i = 0; i < Est.conquistasAtuaisVencidas.Length; i++ ){
			// Each won challenge adds 500 to the game score before the best score is stored.
			if ( Est.conquistasAtuaisVencidas[i] ) Est.pontos += 500;
		}
		
		// Only a new best is stored, and it is what SendScore uploads.
		if (PlayerPrefs.GetInt("pontos", 0) < Est.pontos) {
			PlayerPrefs.SetInt("pontos", Est.pontos);
		}
		SendScore();
		
		
		setTimeout(()=>{
			Est.inter.updateTelaFinal();
			Est.inter.showElement("telaFinal", 1f);

		},1.8f);
	}
	
	void GanhaConquista(int numC) {
		print("GanhaConquista "+numC);
		Est.conquistasAtuaisVencidas[numC] = true;
		// Saves the challenge index so it stays won across games and is sent by
		// GeraListaConquistas.
		PlayerPrefs.SetInt("conq"+Est.conquistasAtuais[numC], 1);
	}
	
	/// <summary>
	/// Builds a comma list of won challenge indices with a trailing comma, e.g. "1,4,".
	/// </summary>
	string GeraListaConquistas() {
		string lc = string.Empty;
		for(int i = 0; i < Conquistas.conquistas.Length; i++) {
			if (PlayerPrefs.GetInt("conq"+i, 0) == 1) lc += i + ",";
		}
		return lc;
	}
	
	void AtualizaConquistas(string listaConquistas) {
		// Every index from 0 to the number of challenges is either set or cleared, so the local
		// achievement flags follow the server's list.
		if ( listaConquistas.Length == 0) return;
		string[] sp = listaConquistas.Split(',');
		int j = 0;
		for(int i = 0; i < Conquistas.conquistas.Length; i++) {
			// The trailing comma leaves an empty last element, so only the first sp.Length - 1
			// entries are read, and they must be in ascending order to match i.
			if (sp.Length-1 > j && int.Parse(sp[j]) == i) {
				PlayerPrefs.SetInt("conq" + i, 1);
				j ++;
			}
			else {
				PlayerPrefs.SetInt("conq" + i, 0);
			}
		}
	}
	
	public void RegistrarEvento(Eventos tipoEvento) {
        // Sends the event name mapped in _eventos, so each enum value used needs an entry there.
        FlurryAgent.Instance.logEvent(_eventos[tipoEvento]);		
	}
	
	void OnApplicationFocus(bool focus) {
		// Update shows the focus screen and skips play while this is false.
		Est.onFocus = focus;
	}
	
	void OnDestroy()
	{
		FlurryAgent.Instance.onEndSession();
	}

	/// <summary>
	/// Analytics events; the names sent are the strings in _eventos.
	/// </summary>
	public enum Eventos
	{
		AbrirJogo = 1,            
			Ranking = 2,            
			Conquistas = 3,            
			English = 4,            
			Spanish = 5,        
		Jogo = 6,        
		GameOver = 7,        
		Inicial = 8,
	}
	
	/// <summary>
	/// Objects not in the current scene are skipped.
	/// </summary>
	void translate(int traduction){
		for(int i = 0; i < traducoesObj.Length; i++) {
			if(GameObject.Find(traducoesObj[i])!=null){
				GameObject.Find(traducoesObj[i]).GetComponent<tk2dSprite>().SetSprite(traducoesImg[i][traduction]);
			}
		}
	}

	/// <summary>
	/// Runs the action after the given seconds of scaled time through a coroutine on this
	/// component, so it stops if the component is destroyed.
	/// </summary>
	public void setTimeout(Action a, float tempo){
		StartCoroutine(SETTIMEOUT(a, tempo));
	}
	public IEnumerator SETTIMEOUT(Action a, float tempo){
		yield return new WaitForSeconds(tempo);
		a();
	}
}
