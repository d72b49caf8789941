// Stand-in for the Unity engine's own part, which the example host drives: the frame loop (Awake
// when a component is added, Start before its first Update, FixedUpdate, Update, coroutines on
// simulated time, destruction at the frame's end with OnDestroy) and the lines a person would see
// or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Motor
    {
        class Rotina
        {
            public MonoBehaviour dono;
            public IEnumerator passos;
            public double acorda;
        }

        public static readonly List<GameObject> objetos = new List<GameObject>();
        public static readonly List<string> saida = new List<string>();
        internal static readonly List<GameObject> destruir = new List<GameObject>();
        static readonly List<Rotina> rotinas = new List<Rotina>();
        static double tempo;

        public static void Mostra(string linha)
        {
            saida.Add(linha);
            Console.WriteLine(linha);
        }

        // Debug.Log goes to the log, not to the screen.
        internal static void Registra(object mensagem)
        {
            saida.Add("log: " + mensagem);
            Console.Error.WriteLine("log: " + mensagem);
        }

        internal static string Nome(GameObject o)
        {
            return (o.transform.parent == null ? "" : o.transform.parent.gameObject.name + "/") + o.name;
        }

        internal static void Som(AudioClip clip)
        {
            Mostra("som " + (clip ? clip.name : "nenhum") + (AudioListener.volume == 0 ? " (mudo)" : ""));
        }

        // Like Unity, an error in a script is logged and the frame goes on.
        internal static void Chama(Component c, string metodo, object valor = null)
        {
            MethodInfo m = c is MonoBehaviour ? c.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { valor });
            }
            catch (TargetInvocationException e)
            {
                Registra("erro em " + c.GetType().Name + "." + metodo + ": " + e.InnerException);
            }
        }

        internal static void IniciaRotina(MonoBehaviour dono, IEnumerator passos)
        {
            Rotina r = new Rotina { dono = dono, passos = passos };
            rotinas.Add(r);
            Avanca(r);
        }

        // WaitForSeconds waits on simulated time; anything else (null, a WWW) waits one frame.
        static void Avanca(Rotina r)
        {
            bool segue = false;
            try
            {
                segue = r.passos.MoveNext();
            }
            catch (Exception e)
            {
                Registra("erro em " + r.dono.GetType().Name + ": " + e);
            }
            if (!segue) { rotinas.Remove(r); return; }
            WaitForSeconds w = r.passos.Current as WaitForSeconds;
            r.acorda = tempo + (w != null ? w.segundos : 1e-6);
        }

        public static void Quadro()
        {
            tempo += Time.deltaTime;
            List<MonoBehaviour> ativos = objetos.Where(o => o.naCena).SelectMany(o => o.componentes.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in ativos.Where(m => !m.iniciado))
            {
                m.iniciado = true;
                Chama(m, "Start");
            }
            foreach (MonoBehaviour m in ativos) Chama(m, "FixedUpdate");
            foreach (MonoBehaviour m in ativos) Chama(m, "Update");
            foreach (Rotina r in rotinas.ToList())
            {
                if (r.dono.gameObject.destruido) rotinas.Remove(r);
                else if (r.acorda <= tempo) Avanca(r);
            }
            foreach (GameObject o in destruir.ToList()) Remove(o);
            destruir.Clear();
            Input.apertou = Input.soltou = false;
            Input.tecla = KeyCode.None;
        }

        static void Remove(GameObject o)
        {
            if (o.destruido) return;
            foreach (Transform filho in o.transform) Remove(filho.gameObject);
            foreach (Component c in o.componentes) Chama(c, "OnDestroy");
            o.destruido = true;
            objetos.Remove(o);
            if (o.transform.parent != null) o.transform.parent.filhos.Remove(o.transform);
        }

        // The application quits: every object is destroyed, with OnDestroy.
        public static void Encerra()
        {
            foreach (GameObject o in objetos.Where(o => o.transform.parent == null).ToList()) Remove(o);
            rotinas.Clear();
            destruir.Clear();
            Input.botao = Input.apertou = Input.soltou = false;
            Input.tecla = KeyCode.None;
            AudioListener.volume = 1;
        }

        // A fresh engine, for the tests: nothing saved, nothing printed.
        public static void Reinicia()
        {
            Encerra();
            PlayerPrefs.valores.Clear();
            saida.Clear();
        }
    }
}
