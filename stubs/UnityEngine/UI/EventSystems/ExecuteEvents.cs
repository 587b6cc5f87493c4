// Stand-in for Unity's ExecuteEvents: delivers an event to every enabled component on a GameObject
// that implements the handler interface; a handler's exception is logged and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T typed = data as T;
            if (typed == null)
            {
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data?.GetType(), typeof(T)));
            }
            return typed;
        }

        private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler =
            (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler =
            (handler, data) => handler.OnPointerDown(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler =
            (handler, data) => handler.OnPointerUp(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler =
            (handler, data) => handler.OnBeginDrag(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IDragHandler> s_DragHandler =
            (handler, data) => handler.OnDrag(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IEndDragHandler> s_EndDragHandler =
            (handler, data) => handler.OnEndDrag(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IScrollHandler> s_ScrollHandler =
            (handler, data) => handler.OnScroll(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<ISelectHandler> s_SelectHandler =
            (handler, data) => handler.OnSelect(data);
        private static readonly EventFunction<IDeselectHandler> s_DeselectHandler =
            (handler, data) => handler.OnDeselect(data);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }
        public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }
        public static EventFunction<IScrollHandler> scrollHandler { get { return s_ScrollHandler; } }
        public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }

        // Returns whether any component on the target handled the event.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            List<T> handlers = GetHandlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        // Only an active object's enabled behaviours (and its other components) receive events.
        private static List<T> GetHandlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (!(component is T handler))
                {
                    continue;
                }
                if (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }
}
