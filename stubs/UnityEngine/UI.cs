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
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    /// <summary>Setting value clamps it to [0, maxValue] and raises onValueChanged when it changes.</summary>
    public class Slider : MonoBehaviour
    {
        private float current;

        public float maxValue { get; set; } = 1;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                // The lower bound is fixed at 0 in this stub; Unity's Slider clamps to minValue,
                // which callers can set.
                value = Mathf.Clamp(value, 0, maxValue);
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Content is a child of the viewport; normalized positions map onto content.anchoredPosition through
    /// both sizes: vertical 1 shows the top, 0 the bottom. In LateUpdate inertia moves the content by velocity, and
    /// onValueChanged is raised when the content moved.</summary>
    public class ScrollRect : MonoBehaviour
    {
        [NonSerialized] private Vector2 lastPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
        public UnityEvent<Vector2> onValueChanged { get; } = new UnityEvent<Vector2>();
        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition
        {
            get => GetNormalized(content.anchoredPosition.x, content.sizeDelta.x, viewport.sizeDelta.x);
            set => content.anchoredPosition = new Vector2(SetNormalized(value, content.anchoredPosition.x, content.sizeDelta.x, viewport.sizeDelta.x), content.anchoredPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalized(content.anchoredPosition.y, content.sizeDelta.y, viewport.sizeDelta.y);
            set => content.anchoredPosition = new Vector2(content.anchoredPosition.x, SetNormalized(value, content.anchoredPosition.y, content.sizeDelta.y, viewport.sizeDelta.y));
        }

        // 0 when the content's low edge meets the view's low edge, 1 when the high edges meet (both pivots in the middle).
        private static float GetNormalized(float position, float contentSize, float viewSize) =>
            contentSize <= viewSize ? (position < (contentSize - viewSize) / 2 ? 1 : 0) : 0.5f - position / (contentSize - viewSize);

        private static float SetNormalized(float value, float position, float contentSize, float viewSize) =>
            contentSize <= viewSize ? position : (0.5f - value) * (contentSize - viewSize);

        private void OnEnable() => lastPosition = content.anchoredPosition;

        private void LateUpdate()
        {
            if (!inertia)
                velocity = Vector2.zero;
            else if (velocity != Vector2.zero)
            {
                Vector2 move = velocity * Time.deltaTime;
                // No movement type applies here, so content moves past its edges and stays there;
                // Unity's ScrollRect, which is elastic by default, pulls it back.
                content.anchoredPosition += new Vector2(horizontal ? move.x : 0, vertical ? move.y : 0);
                velocity *= MathF.Pow(0.135f, Time.deltaTime);
                if (velocity.magnitude < 1)
                    velocity = Vector2.zero;
            }
            Vector2 now = content.anchoredPosition;
            if (!lastPosition.Equals(now))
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

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This stub's class is empty with a parameterless constructor; Unity's carries position, delta
    /// and button data and is built with an EventSystem.
    /// </summary>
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
