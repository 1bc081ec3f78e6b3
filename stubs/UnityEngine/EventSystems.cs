// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), written for these scripts: drag
// events sent through ExecuteEvents.Execute to a GameObject's active handlers, as an input module would.
// There is no input module or raycaster: the caller picks the target and fills the pointer data.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Only so that the event data's constructor has its parameter type; nothing reads it.</summary>
	public class EventSystem : UIBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData);
		public static EventFunction<IDragHandler> dragHandler { get; } = (handler, eventData) => handler.OnDrag((PointerEventData)eventData);
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (handler, eventData) => handler.OnEndDrag((PointerEventData)eventData);

		/// <summary>Calls the function on each active and enabled component of target that is a T; true when there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			bool handled = false;
			foreach (T handler in target.GetComponents<T>())
			{
				if (handler is Behaviour behaviour && !behaviour.isActiveAndEnabled)
					continue;
				functor(handler, eventData);
				handled = true;
			}
			return handled;
		}
	}
}
