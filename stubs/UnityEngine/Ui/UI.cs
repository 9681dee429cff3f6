/*
 * Stands in for Unity's uGUI (UnityEngine.UI) and UnityEngine.Events: Graphic, Text, Image,
 * Selectable/Button with onClick, ScrollRect with inertia, GridLayoutGroup, UnityEvent; and the
 * FontStyle enum. Plain data holders; nothing is drawn.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // The listeners stand for the scene's persistent calls: Instantiate copies them (Engine.cs).
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color _Color = Color.white;

        public virtual Color color
        {
            get { return _Color; }
            set { _Color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _Text = "";
        [SerializeField] private FontStyle _FontStyle = FontStyle.Normal;

        public virtual string text
        {
            get { return _Text; }
            set { _Text = value ?? ""; }
        }

        public FontStyle fontStyle
        {
            get { return _FontStyle; }
            set { _FontStyle = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _Sprite;
        [SerializeField] private float _FillAmount = 1f;

        public Sprite sprite
        {
            get { return _Sprite; }
            set { _Sprite = value; }
        }

        public float fillAmount
        {
            get { return _FillAmount; }
            set { _FillAmount = Mathf.Clamp01(value); }
        }
    }

    // Enter, down and up only change the pressed look in Unity; nothing is drawn here, so they do
    // nothing. A click comes through IPointerClickHandler (Button).
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _Interactable = true;

        public bool interactable
        {
            get { return _Interactable; }
            set { _Interactable = value; }
        }

        // As in Unity, an enabled CanvasGroup above that is not interactable blocks the button.
        public bool IsInteractable()
        {
            // Unlike Unity, this walk does not stop at a group that ignores parent groups: every
            // enabled CanvasGroup up to the root can block the button.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return _Interactable && isActiveAndEnabled;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity, which clicks only for the left pointer button, no button is checked
            // here, since PointerEventData carries none.
            if (IsInteractable())
                _onClick.Invoke();
        }
    }

    // Holds the scroll velocity, which dies away with inertia as in Unity (decelerationRate per
    // second, unscaled time; stops below 1).
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private bool _Inertia = true;
        [SerializeField] private float _DecelerationRate = 0.135f;
        [SerializeField] private float _VerticalNormalizedPosition = 1f;

        private Vector2 _velocity;

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return _VerticalNormalizedPosition; }
            set { _VerticalNormalizedPosition = value; }
        }

        private void LateUpdate()
        {
            if (!_Inertia)
            {
                _velocity = Vector2.zero;
                return;
            }
            // Unlike Unity, this velocity never moves the content or verticalNormalizedPosition.
            // The stop below 1 also tests the whole vector's magnitude, where Unity zeroes each
            // axis below 1 separately.
            _velocity *= Mathf.Pow(_DecelerationRate, Time.unscaledDeltaTime);
            if (_velocity.magnitude < 1f)
                _velocity = Vector2.zero;
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] private Vector2 _CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 _Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return _CellSize; }
            set { _CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return _Spacing; }
            set { _Spacing = value; }
        }
    }
}
