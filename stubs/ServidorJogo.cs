// Stand-in for the game's server (a plain stand-in, in memory): an HttpListener on a loopback port
// that answers the five messages of the game's server client, in the forms the scripts parse.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class ServidorJogo
{
    public class Jogador
    {
        public string idFacebook, nome;
        public int pontos;
        public SortedSet<int> conquistas = new SortedSet<int>();
    }

    public readonly Dictionary<int, Jogador> jogadores = new Dictionary<int, Jogador>();

    // What each client's share post says; "[@@@]" is where the game puts the points.
    public readonly Dictionary<string, Dictionary<string, string>> personalizacoes = new Dictionary<string, Dictionary<string, string>>
    {
        { "gartetec", new Dictionary<string, string> {
            { "link", "https://example.com/quiz-basquete" },
            { "linkName", "Quiz de Basquete" },
            { "linkCaption", "Acerte a cesta certa!" },
            { "linkDescription", "Fiz [@@@] pontos no Quiz de Basquete!" },
            { "picture", "https://example.com/quiz-basquete.png" } } }
    };

    readonly HttpListener ouvinte = new HttpListener();

    public ServidorJogo(int porta)
    {
        ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
        ouvinte.Start();
        new Thread(Atende) { IsBackground = true }.Start();
    }

    public void Para() { ouvinte.Close(); }

    // For the tests: a player already on the server.
    public int Semeia(string nome, int pontos, params int[] conquistas)
    {
        lock (jogadores)
        {
            int id = jogadores.Count + 1;
            jogadores[id] = new Jogador { idFacebook = "semeado" + id, nome = nome, pontos = pontos, conquistas = new SortedSet<int>(conquistas) };
            return id;
        }
    }

    void Atende()
    {
        while (true)
        {
            HttpListenerContext c;
            try
            {
                c = ouvinte.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string resposta;
            lock (jogadores) resposta = Responde(c.Request.QueryString);
            if (resposta == null) c.Response.StatusCode = 400;
            byte[] b = Encoding.UTF8.GetBytes(resposta ?? "mensagem desconhecida");
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
        }
    }

    string Responde(NameValueCollection q)
    {
        Jogador j;
        switch (q["acao"])
        {
            case "Conectarse_Facebook":
                KeyValuePair<int, Jogador> achado = jogadores.FirstOrDefault(p => p.Value.idFacebook == q["p0"]);
                if (achado.Value != null) return achado.Key.ToString();
                int novo = jogadores.Count + 1;
                jogadores[novo] = new Jogador { idFacebook = q["p0"], nome = q["p2"] };
                return novo.ToString();
            case "Conectarse_Localhost":
            case "Save_Jogo":
                int id = int.Parse(q["p0"]);
                bool salva = q["acao"] == "Save_Jogo";
                if (!jogadores.TryGetValue(id, out j)) return salva ? "ok" : id + "#0#";
                j.pontos = Math.Max(j.pontos, int.Parse(q["p1"]));
                foreach (string n in q["p2"].Split(',', StringSplitOptions.RemoveEmptyEntries)) j.conquistas.Add(int.Parse(n));
                return salva ? "ok" : id + "#" + j.pontos + "#" + string.Concat(j.conquistas.Select(n => n + ","));
            case "RankProt":
                List<KeyValuePair<int, Jogador>> ordem = jogadores.OrderByDescending(p => p.Value.pontos).ToList();
                int posicao = ordem.FindIndex(p => p.Key.ToString() == q["p0"]) + 1;
                return string.Concat(ordem.Take(10).Select(p => p.Value.nome + "," + p.Value.pontos + "$")) + "%" + ordem.Count + "%" + posicao;
            case "Facebook_Personalizar":
                Dictionary<string, string> registro;
                return JsonSerializer.Serialize(personalizacoes.TryGetValue(q["p0"], out registro) ? registro : new Dictionary<string, string>());
        }
        return null;
    }
}
