// Stand-in for the Unity engine (not rebuilt): UnityEngine.UI components hold what the scripts set; a Button runs
// its onClick listeners when clicked.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        /// <summary>
        /// SetNativeSize does nothing in this stub; Unity resizes the RectTransform to the sprite's
        /// pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public int fontSize { get; set; } = 14;
        public int resizeTextMaxSize { get; set; } = 40;
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }

        /// <summary>Run with the text when the player ends editing (presses enter or leaves the field).</summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    /// <summary>A switch: setting isOn to a new value runs onValueChanged; in a group, turning one on turns the others off.</summary>
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (on && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                if (toggleGroup != null) toggleGroup.UnregisterToggle(this);
                toggleGroup = value;
                if (toggleGroup == null) return;
                toggleGroup.RegisterToggle(this);
                if (on) toggleGroup.NotifyToggleOn(this);
            }
        }
    }

    /// <summary>The toggles of which at most one is on.</summary>
    public class ToggleGroup : Behaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        /// <summary>
        /// allowSwitchOff is only stored: turning the last toggle off here leaves none on, where
        /// Unity, with it false, keeps that toggle on.
        /// </summary>
        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        /// <summary>
        /// There is no check that the toggle belongs to this group; Unity throws for a toggle that
        /// is null or not in it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
                if (other != toggle && other != null) other.isOn = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        /// <summary>A click: runs onClick when the button is active, enabled and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any click counts; Unity runs onClick only for the left
            // button.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }
}
