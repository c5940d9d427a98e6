// Stand-in for the Unity engine (not Unity's code): CanvasGroup, UI components, UnityEvent, drag handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        private float fill = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>Setting value clamps it to [minValue, maxValue] and raises onValueChanged when it changes.</summary>
    public class Slider : MonoBehaviour
    {
        private float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Content is a child of the viewport (or of the scroll rect); normalized positions map onto
    /// content.anchoredPosition through both sizes and pivots: vertical 1 shows the top, 0 the bottom.
    /// In LateUpdate inertia moves the content by velocity, and onValueChanged is raised when the content moved.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [NonSerialized] private Vector2? lastPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
        public UnityEvent<Vector2> onValueChanged { get; set; } = new UnityEvent<Vector2>();

        private RectTransform View => viewport != null ? viewport : (RectTransform)transform;
        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition
        {
            get => GetNormalized(content.anchoredPosition.x, content.rect.x, content.rect.width, View.rect.x, View.rect.width);
            set => content.anchoredPosition = new Vector2(SetNormalized(value, content.anchoredPosition.x, content.rect.x, content.rect.width, View.rect.x, View.rect.width), content.anchoredPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalized(content.anchoredPosition.y, content.rect.y, content.rect.height, View.rect.y, View.rect.height);
            set => content.anchoredPosition = new Vector2(content.anchoredPosition.x, SetNormalized(value, content.anchoredPosition.y, content.rect.y, content.rect.height, View.rect.y, View.rect.height));
        }

        // 0 when the content's low edge meets the view's low edge, 1 when the high edges meet.
        private static float GetNormalized(float position, float contentMin, float contentSize, float viewMin, float viewSize) =>
            contentSize <= viewSize ? (viewMin > position + contentMin ? 1 : 0) : (viewMin - position - contentMin) / (contentSize - viewSize);

        private static float SetNormalized(float value, float position, float contentMin, float contentSize, float viewMin, float viewSize) =>
            contentSize <= viewSize ? position : viewMin - value * (contentSize - viewSize) - contentMin;

        private void OnEnable()
        {
            if (content != null)
                lastPosition = content.anchoredPosition;
        }

        private void LateUpdate()
        {
            if (content == null)
                return;
            if (!inertia)
                velocity = Vector2.zero;
            else if (velocity != Vector2.zero)
            {
                Vector2 move = velocity * Time.deltaTime;
                content.anchoredPosition += new Vector2(horizontal ? move.x : 0, vertical ? move.y : 0);
                velocity *= MathF.Pow(0.135f, Time.deltaTime);
                if (velocity.magnitude < 1)
                    velocity = Vector2.zero;
            }
            Vector2 now = content.anchoredPosition;
            if (lastPosition.HasValue && !lastPosition.Value.Equals(now))
                onValueChanged.Invoke(normalizedPosition);
            lastPosition = now;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Its listeners are added at run time, so a clone of its owner starts without them.</summary>
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
