// Stand-in for Unity's UI components (UnityEngine.UI): graphics, buttons, layout markers and the graphic raycaster.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// This body is empty, and Image does not override it; Unity's Image sizes its
        /// RectTransform to the sprite's pixel size.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private bool m_PreserveAspect;
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // As in Unity: reads give the sprite shown (the override, else sprite); the override is not serialised.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Runtime listeners are not copied by Instantiate (as in Unity), so the event is not a serialised field.
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Here a click always fires the event, because PointerEventData has no button; Unity's
            // Button ignores every button except the left one and also respects a parent
            // CanvasGroup that blocks interaction.
            if (enabled && gameObject.activeInHierarchy && interactable)
                m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_MinHeight = -1;

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // Active, enabled raycast-target Graphics under this raycaster (and under no nearer one) whose world rect holds
        // eventData.position, topmost (latest in sibling-order walk) first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Vector2 p = eventData.position;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (!g.enabled || !g.raycastTarget || g.GetComponentInParent<GraphicRaycaster>() != this) continue;
                RectTransform rt = g.rectTransform;
                if (rt == null) continue;
                Rect r = rt.rect;
                Vector3 a = rt.TransformPoint(new Vector3(r.x, r.y, 0));
                Vector3 b = rt.TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
                if (p.x < Math.Min(a.x, b.x) || p.x > Math.Max(a.x, b.x)) continue;
                if (p.y < Math.Min(a.y, b.y) || p.y > Math.Max(a.y, b.y)) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this });
            }
        }
    }
}
