// Stand-in for the Unity engine's UI package and TextMeshPro: images, buttons and texts that show
// what they are set to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                // Unlike Unity's Image, each assignment also prints the sprite's name as a display
                // line.
                Player.Show(gameObject, value?.name);
            }
        }
    }

    public class Button : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            internal void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                    call();
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string m_text;
        [SerializeField] private Color m_fontColor = Color.white;

        public string text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                // Unlike TextMeshPro, each assignment prints the new text.
                Player.Show(gameObject, value);
            }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }
    }
}
