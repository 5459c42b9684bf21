// Sostituto (stand-in) di UnityEngine.Events, UnityEngine.UI e TextMeshPro (TMPro):
// i controlli dell'interfaccia con il loro stato, senza disegno.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> ascoltatori = new List<UnityAction>();
        public void AddListener(UnityAction call) => ascoltatori.Add(call);
        public void RemoveListener(UnityAction call) => ascoltatori.Remove(call);
        public void Invoke() => ascoltatori.ToList().ForEach(a => a());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> ascoltatori = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => ascoltatori.Add(call);
        public void Invoke(T0 arg0) => ascoltatori.ToList().ForEach(a => a(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    // Accendere un toggle del gruppo spegne gli altri
    public class ToggleGroup : MonoBehaviour
    {
        /// <summary>
        /// Unity's ToggleGroup has allowSwitchOff and, when that is false, switches its first
        /// toggle on if none is on. This stub never switches a member on by itself, so all toggles
        /// can stay off.
        /// </summary>
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable
    {
        bool acceso;
        ToggleGroup gruppo;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => gruppo;
            set
            {
                gruppo?.toggles.Remove(this);
                gruppo = value;
                gruppo?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => acceso;
            set
            {
                if (acceso == value) return;
                acceso = value;
                if (acceso && gruppo != null)
                {
                    gruppo.toggles.Where(t => t != this).ToList().ForEach(t => t.isOn = false);
                }
                onValueChanged.Invoke(acceso);
            }
        }
    }

    public class Slider : Selectable
    {
        float valore;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => valore;
            set
            {
                // Unity's Slider clamps value to minValue and maxValue (0 to 1 by default); this
                // stub keeps any value given.
                if (valore == value) return;
                valore = value;
                onValueChanged.Invoke(valore);
            }
        }
    }
}

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, SmallCaps = 32 }

    public class TMP_FontAsset : Object { }

    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36;
        public FontStyles fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        string testo = "";
        int limite;

        public bool readOnly { get; set; }
        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

        // Un limite di caratteri tronca il testo; un testo diverso avvisa gli ascoltatori
        public string text
        {
            get => testo;
            set
            {
                string nuovo = limite > 0 && (value ?? "").Length > limite ? value.Substring(0, limite) : value ?? "";
                if (testo == nuovo) return;
                testo = nuovo;
                onValueChanged.Invoke(testo);
            }
        }

        public int characterLimit
        {
            get => limite;
            set
            {
                limite = value;
                text = testo;
            }
        }

        /// <summary>
        /// Both methods are empty here, whereas in TextMesh Pro they select the field and give it
        /// keyboard focus.
        /// </summary>
        public void Select() { }
        public void ActivateInputField() { }
    }

    public class TMP_Dropdown : Selectable
    {
        int valore;

        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) : this(text) { this.image = image; }
        }

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public int value
        {
            get => valore;
            set
            {
                if (valore == value) return;
                valore = value;
                onValueChanged.Invoke(valore);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            valore = 0;
        }

        public void AddOptions(List<OptionData> options) => this.options.AddRange(options);
    }
}
