// Sostituto (stand-in) del motore Unity: il ciclo dei fotogrammi, le scene, le coroutine,
// Instantiate e Destroy. I metodi pubblici di Player non sono API di Unity: sono i punti
// d'ingresso dell'host (il programma che fa la parte di Unity) per caricare la prima scena,
// far girare i fotogrammi e consegnare l'input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        class Routine
        {
            public MonoBehaviour proprietario;
            public IEnumerator passi;
            public float finoA;
            public int dopoFotogramma;
            public bool fineFotogramma;
            public Coroutine maniglia;
        }

        static readonly List<GameObject> oggetti = new List<GameObject>();
        static readonly List<Object> daDistruggere = new List<Object>();
        static readonly List<Routine> routine = new List<Routine>();
        internal static readonly List<(string nome, Action crea)> scene = new List<(string, Action)>();
        internal static int scenaAttiva = -1;
        internal static int scenaRichiesta = -1;
        static int costruzione;
        static int fotogramma;

        public static bool QuitRequested { get; internal set; }

        #region punti d'ingresso dell'host

        // Registra una scena, in ordine di build, come codice che ne crea gli oggetti
        public static void AddScene(string name, Action build) => scene.Add((name, build));

        public static void LoadFirstScene() => CaricaScena(0);

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            fotogramma++;
            foreach (MonoBehaviour mb in Comportamenti().Where(m => !m.avviato).ToList())
            {
                if (mb && mb.sveglio && mb.gameObject.activeInHierarchy)
                {
                    mb.avviato = true;
                    Chiama(mb, "Start");
                }
            }
            // Only Start and Update are sent. FixedUpdate, LateUpdate and Unity's other messages
            // never run here.
            foreach (MonoBehaviour mb in Comportamenti().Where(m => m.avviato).ToList())
            {
                if (mb && mb.gameObject.activeInHierarchy)
                {
                    Chiama(mb, "Update");
                }
            }
            foreach (Routine r in routine.ToList().Where(r => !r.fineFotogramma && fotogramma > r.dopoFotogramma && Time.time + 0.0001f >= r.finoA))
            {
                Avanza(r);
            }
            foreach (Routine r in routine.ToList().Where(r => r.fineFotogramma))
            {
                Avanza(r);
            }
            Input.FineFotogramma();
            foreach (Object o in daDistruggere.ToList())
            {
                Finalizza(o);
            }
            daDistruggere.Clear();
            if (scenaRichiesta >= 0)
            {
                CaricaScena(scenaRichiesta);
            }
        }

        // Fa passare il tempo di gioco a fotogrammi di 'step' secondi, senza attese reali
        public static void Run(float seconds, float step = 0.1f)
        {
            for (float t = 0; t < seconds - 0.0001f && !QuitRequested; t += step)
            {
                Frame(step);
            }
        }

        // Consegna un input del giocatore: un'eccezione va nel log e il gioco prosegue, come nel player di Unity
        public static void Deliver(Action input)
        {
            try
            {
                input();
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        // Rende un oggetto creato dalla scena un prefab: fuori dalla scena, solo da clonare
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (GameObject o in go.Albero())
            {
                oggetti.Remove(o);
            }
            return go;
        }

        public static void SetKey(KeyCode key, bool down) => Input.Imposta(key, down);

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // Come a un nuovo avvio: nessun oggetto, nessuna scena, preferenze da rileggere dal file
        public static void Reset()
        {
            foreach (GameObject o in oggetti.ToList())
            {
                Finalizza(o);
            }
            oggetti.Clear();
            daDistruggere.Clear();
            routine.Clear();
            scene.Clear();
            scenaAttiva = scenaRichiesta = -1;
            QuitRequested = false;
            Time.time = 0;
            PlayerPrefs.Dimentica();
        }

        #endregion

        #region motore

        internal static void Log(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
        }

        internal static void Registra(GameObject o) => oggetti.Add(o);

        internal static IEnumerable<GameObject> Attivi() => oggetti.Where(o => o.activeInHierarchy);

        static IEnumerable<MonoBehaviour> Comportamenti() => oggetti.SelectMany(o => o.componenti.OfType<MonoBehaviour>());

        internal static IEnumerable<Object> Componenti(Type tipo, bool ancheInattivi) =>
            oggetti.Where(o => ancheInattivi || o.activeInHierarchy)
                .SelectMany(o => o.componenti).Where(c => tipo.IsInstanceOfType(c) && c);

        static void Chiama(MonoBehaviour mb, string metodo)
        {
            MethodInfo m = mb.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        internal static void SvegliaAlbero(GameObject radice)
        {
            if (costruzione > 0 || !oggetti.Contains(radice))
            {
                return;
            }
            foreach (GameObject o in radice.Albero().Where(o => o.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour mb in o.componenti.OfType<MonoBehaviour>().Where(m => !m.sveglio).ToList())
                {
                    mb.sveglio = true;
                    Chiama(mb, "Awake");
                }
            }
        }

        static void CaricaScena(int indice)
        {
            scenaRichiesta = -1;
            foreach (GameObject o in oggetti.Where(o => !Radice(o).nonDistruggere).ToList())
            {
                Finalizza(o);
            }
            routine.RemoveAll(r => !r.proprietario);
            scenaAttiva = indice;
            costruzione++;
            try
            {
                scene[indice].crea();
            }
            finally
            {
                costruzione--;
            }
            foreach (GameObject o in oggetti.Where(o => o.transform.parent == null).ToList())
            {
                SvegliaAlbero(o);
            }
        }

        static GameObject Radice(GameObject o) => o.transform.parent == null ? o : Radice(o.transform.parent.gameObject);

        internal static void NonDistruggere(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            Radice(go).nonDistruggere = true;
        }

        internal static void Distruggi(Object o)
        {
            if (o)
            {
                daDistruggere.Add(o);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent, unlike Unity.
        /// </summary>
        static void Finalizza(Object o)
        {
            if (o is GameObject go)
            {
                foreach (GameObject figlio in go.Albero().ToList())
                {
                    figlio.distrutto = true;
                    figlio.componenti.ForEach(c => c.distrutto = true);
                    oggetti.Remove(figlio);
                }
                go.transform.parent = null;
            }
            else if (o is Component c)
            {
                c.distrutto = true;
                c.gameObject?.componenti.Remove(c);
            }
            else
            {
                o.distrutto = true;
            }
        }

        internal static T Clona<T>(T originale, Transform genitore) where T : Object
        {
            GameObject sorgente = originale as GameObject ?? (originale as Component).gameObject;
            Dictionary<Object, Object> mappa = new Dictionary<Object, Object>();
            GameObject copia;
            costruzione++;
            try
            {
                copia = CopiaAlbero(sorgente, genitore, mappa);
                copia.name = sorgente.name + "(Clone)";
                foreach (Component c in mappa.Values.OfType<Component>())
                {
                    Rimappa(c, mappa);
                }
            }
            finally
            {
                costruzione--;
            }
            SvegliaAlbero(copia);
            return (T)mappa[originale];
        }

        static GameObject CopiaAlbero(GameObject sorgente, Transform genitore, Dictionary<Object, Object> mappa)
        {
            GameObject copia = new GameObject(sorgente.name, sorgente.transform.GetType()) { tag = sorgente.tag, attivo = sorgente.attivo };
            copia.transform.parent = genitore;
            copia.transform.position = sorgente.transform.position;
            copia.transform.localScale = sorgente.transform.localScale;
            if (sorgente.transform is RectTransform rs)
            {
                ((RectTransform)copia.transform).sizeDelta = rs.sizeDelta;
            }
            mappa[sorgente] = copia;
            mappa[sorgente.transform] = copia.transform;
            foreach (Component c in sorgente.componenti.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field shallowly, including non-serialized ones, so
                // a List or array field is shared between original and copy. Unity copies only
                // serialized fields and gives each copy its own lists.
                Component nuovo = (Component)c.Copia();
                nuovo.gameObject = copia;
                if (nuovo is MonoBehaviour mb)
                {
                    mb.sveglio = mb.avviato = false;
                }
                copia.componenti.Add(nuovo);
                mappa[c] = nuovo;
            }
            foreach (Transform figlio in sorgente.transform.figli)
            {
                CopiaAlbero(figlio.gameObject, copia.transform, mappa);
            }
            return copia;
        }

        // I riferimenti che puntano dentro la gerarchia copiata puntano alla copia
        static void Rimappa(Component c, Dictionary<Object, Object> mappa)
        {
            // Only fields whose value is itself an Object are remapped. References held inside
            // lists or arrays still point at the original.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) is Object valore && mappa.TryGetValue(valore, out Object nuovo))
                    {
                        f.SetValue(c, nuovo);
                    }
                }
            }
        }

        internal static Coroutine AvviaCoroutine(MonoBehaviour mb, IEnumerator passi)
        {
            Routine r = new Routine { proprietario = mb, passi = passi, maniglia = new Coroutine() };
            routine.Add(r);
            Avanza(r);
            return r.maniglia;
        }

        // Senza maniglia si fermano tutte le coroutine del comportamento
        internal static void FermaCoroutine(MonoBehaviour mb, Coroutine maniglia) =>
            routine.RemoveAll(r => r.proprietario == mb && (maniglia == null || r.maniglia == maniglia));

        static void Avanza(Routine r)
        {
            bool continua = false;
            try
            {
                continua = routine.Contains(r) && r.proprietario && r.proprietario.gameObject.activeInHierarchy && r.passi.MoveNext();
            }
            catch (Exception e)
            {
                Log(e);
            }
            if (!continua)
            {
                routine.Remove(r);
                return;
            }
            // Anything yielded other than WaitForSeconds or WaitForEndOfFrame resumes on the next
            // frame. A yielded Coroutine or IEnumerator does not wait for that routine to finish,
            // as it would in Unity.
            object atteso = r.passi.Current;
            r.fineFotogramma = atteso is WaitForEndOfFrame;
            r.finoA = atteso is WaitForSeconds w ? Time.time + w.secondi : 0;
            r.dopoFotogramma = fotogramma;
        }

        #endregion
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    // LoadScene ha effetto alla fine del fotogramma
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Player.scenaRichiesta = sceneBuildIndex;

        /// <summary>
        /// An unknown scene name gives index -1, so the request is silently dropped. Unity logs an
        /// error.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(Player.scene.FindIndex(s => s.nome == sceneName));

        public static Scene GetActiveScene() =>
            new Scene { buildIndex = Player.scenaAttiva, name = Player.scene[Player.scenaAttiva].nome };
    }
}
