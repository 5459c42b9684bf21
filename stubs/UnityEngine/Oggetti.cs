// Sostituto (stand-in) del motore Unity, che qui non si può avere: il modello a oggetti
// (Object, GameObject, Component, Transform, MonoBehaviour). Solo i membri che gli script chiamano.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string nome;
        internal bool distrutto;

        public virtual string name { get => nome; set => nome = value; }

        // Come in Unity, un oggetto distrutto vale null
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.distrutto;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !b;
            if (ReferenceEquals(b, null)) return !a;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object altro) => altro is Object o ? this == o : (altro == null && !this);

        public override int GetHashCode() => base.GetHashCode();

        internal Object Copia()
        {
            Object copia = (Object)MemberwiseClone();
            copia.distrutto = false;
            return copia;
        }

        public static T Instantiate<T>(T original) where T : Object => Player.Clona(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Player.Clona(original, parent);

        public static void Destroy(Object obj) => Player.Distruggi(obj);

        public static void DontDestroyOnLoad(Object target) => Player.NonDistruggere(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Player.Componenti(type, false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Player.Componenti(typeof(T), includeInactive).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> componenti = new List<Component>();
        internal bool attivo = true;
        internal bool nonDistruggere;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            componenti.Add(transform);
            Player.Registra(this);
            foreach (Type tipo in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(tipo);
            }
        }

        public bool activeSelf => attivo;

        public bool activeInHierarchy => attivo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is ever sent here. Unity also calls OnEnable and OnDisable when the active
        /// state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            attivo = value;
            if (activeInHierarchy)
            {
                Player.SvegliaAlbero(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component componente = (Component)Activator.CreateInstance(componentType);
            componente.gameObject = this;
            componenti.Add(componente);
            if (activeInHierarchy)
            {
                Player.SvegliaAlbero(this);
            }
            return componente;
        }

        public T GetComponent<T>() => componenti.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Albero() =>
            new[] { this }.Concat(transform.figli.SelectMany(f => f.gameObject.Albero()));

        /// <summary>
        /// Matches only the exact name among active objects. Unlike Unity, a name containing "/" is
        /// not read as a path.
        /// </summary>
        public static GameObject Find(string name) => Player.Attivi().FirstOrDefault(o => o.name == name);

        /// <summary>
        /// Any tag string is accepted and simply compared. Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Player.Attivi().FirstOrDefault(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            gameObject.Albero().Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.componenti.OfType<T>()).ToArray();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> figli = new List<Transform>();
        Transform genitore;

        /// <summary>
        /// Position is stored per Transform and never follows the parent, so moving or reparenting
        /// a parent leaves its children in place, unlike Unity.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get => genitore;
            set
            {
                genitore?.figli.Remove(this);
                genitore = value;
                genitore?.figli.Add(this);
            }
        }

        /// <summary>
        /// Looks only at direct children. Unity's Transform.Find also accepts a path such as "a/b".
        /// </summary>
        public Transform Find(string n) => figli.FirstOrDefault(f => f.name == n);

        public IEnumerator GetEnumerator() => figli.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        internal bool sveglio;
        internal bool avviato;

        public Coroutine StartCoroutine(IEnumerator routine) => Player.AvviaCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Player.FermaCoroutine(this, routine);

        public void StopAllCoroutines() => Player.FermaCoroutine(this, null);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float secondi;
        public WaitForSeconds(float seconds) { secondi = seconds; }
    }

    public class WaitForEndOfFrame { }
}
