// Stand-in for Unity's event system (UnityEngine.EventSystems): pointer events, raycast results and the input entry points the host uses.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub; Unity's BaseEventData keeps it and
        /// reads the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    // Input arrives from the host through Click and Drag (not Unity API) instead of an input module.
    public class EventSystem : UIBehaviour
    {
        private const int DragSteps = 10;

        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Here the EventSystem enabled last becomes current, and it stays current after it is
            // disabled; in Unity, current is the earliest enabled EventSystem still in its list,
            // and disabling that one makes the next one current.
            current = this;
        }

        // Topmost raycast-target Graphic over all active GraphicRaycasters, or null.
        public GameObject RaycastTopmost(Vector2 screenPosition)
        {
            PointerEventData data = new PointerEventData(this) { position = screenPosition };
            List<RaycastResult> results = new List<RaycastResult>();
            GameObject best = null;
            List<int> bestOrder = null;
            foreach (UI.GraphicRaycaster raycaster in Object.FindObjectsOfType<UI.GraphicRaycaster>())
            {
                if (!raycaster.enabled) continue;
                results.Clear();
                raycaster.Raycast(data, results);
                if (results.Count == 0) continue;
                List<int> order = HierarchyOrder(results[0].gameObject.transform);
                if (bestOrder == null || Compare(order, bestOrder) > 0)
                {
                    best = results[0].gameObject;
                    bestOrder = order;
                }
            }
            return best;
        }

        public bool Click(Vector2 screenPosition)
        {
            if (!enabled) return false;
            GameObject hit = RaycastTopmost(screenPosition);
            if (hit == null) return false;
            PointerEventData data = new PointerEventData(this) { position = screenPosition };
            return Execute<IPointerClickHandler>(hit, h => h.OnPointerClick(data));
        }

        // The object hit at `from` receives the whole gesture, as in Unity.
        public bool Drag(Vector2 from, Vector2 to)
        {
            if (!enabled) return false;
            GameObject hit = RaycastTopmost(from);
            if (hit == null) return false;
            PointerEventData data = new PointerEventData(this) { position = from };
            bool handled = Execute<IBeginDragHandler>(hit, h => h.OnBeginDrag(data));
            Vector2 step = new Vector2((to.x - from.x) / DragSteps, (to.y - from.y) / DragSteps);
            for (int i = 1; i <= DragSteps; i++)
            {
                data.position = new Vector2(from.x + step.x * i, from.y + step.y * i);
                data.delta = step;
                handled |= Execute<IDragHandler>(hit, h => h.OnDrag(data));
            }
            data.position = to;
            handled |= Execute<IEndDragHandler>(hit, h => h.OnEndDrag(data));
            return handled;
        }

        // From the hit upward, the first object with an enabled handler of T gets the event on every such handler.
        private static bool Execute<T>(GameObject hit, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (T handler in t.gameObject.GetComponents<T>())
                {
                    Behaviour behaviour = handler as Behaviour;
                    // This stub checks only enabled; Unity's ExecuteEvents checks
                    // isActiveAndEnabled, so there a handler on an inactive object gets no event.
                    if (behaviour == null || behaviour.enabled) handlers.Add(handler);
                }
                if (handlers.Count == 0) continue;
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return true;
            }
            return false;
        }

        // Position in a depth-first, sibling-order walk of all loaded roots: root index, then sibling indices down to t.
        private static List<int> HierarchyOrder(Transform t)
        {
            List<int> order = new List<int>();
            for (; t.parent != null; t = t.parent) order.Insert(0, t.GetSiblingIndex());
            order.Insert(0, EngineHost.Roots().IndexOf(t.gameObject));
            return order;
        }

        private static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }
    }
}
