// Stands in for the Unity engine's UI and TextMeshPro packages: buttons, images, texts and
// dropdowns, with their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> m_Listeners = new List<Action>();

        public void AddListener(Action call) => m_Listeners.Add(call);

        public void Invoke()
        {
            foreach (Action listener in m_Listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> m_Listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => m_Listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> listener in m_Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Outline : MonoBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0, 0, 0, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1, -1);

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            set => m_EffectDistance = value;
        }
    }

    public class Button : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Image m_Image;

        public UnityEvent onClick { get; } = new UnityEvent();

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Image image
        {
            get => m_Image;
            set => m_Image = value;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Color m_FaceColor = Color.white;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public Color faceColor
        {
            get => m_FaceColor;
            set => m_FaceColor = value;
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        private int m_Value;

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        /// <summary>
        /// Clamped to -1 .. options.Count - 1; a change fires onValueChanged.
        /// </summary>
        public int value
        {
            get => m_Value;
            set
            {
                value = Math.Clamp(value, -1, options.Count - 1);
                if (value != m_Value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
