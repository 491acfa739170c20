// Stand-in for the Unity engine (not Unity's code): uGUI, TextMeshPro and EventSystems types as
// plain state. A click is its handler being called (Button.onClick), as the EventSystem would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }

    public static class LayoutRebuilder
    {
        /// <summary>No layout engine here: sizes are what the scripts set.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public Color32 faceColor = new Color32(255, 255, 255, 255);
        public Vector4 margin;

        /// <summary>Estimated from the text: half an em a character, 1.2 em a line.</summary>
        public float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(text)) return 0;
                RectTransform rt = transform as RectTransform;
                float width = rt != null && rt.sizeDelta.x > 0 ? rt.sizeDelta.x - margin.x - margin.z : 400f;
                float perLine = Math.Max(1f, width / (fontSize * 0.5f));
                int lines = 0;
                foreach (string line in text.Split('\n')) lines += Math.Max(1, (int)Math.Ceiling(line.Length / perLine));
                return lines * fontSize * 1.2f + margin.y + margin.w;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
