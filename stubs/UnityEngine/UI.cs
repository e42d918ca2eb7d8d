// Stand-in for the Unity engine's UI and event system, not the engine itself: text, buttons and the grid layout's inputs, only as far as this project calls them.
using System;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour { }

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			event Action listeners;

			public void AddListener( Action call ) { listeners += call; }
			public void Invoke() { listeners?.Invoke(); }
		}
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		public RectOffset padding = new RectOffset();

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void CalculateLayoutInputHorizontal() { }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 spacing;
		public Vector2 cellSize = new Vector2( 100f, 100f );
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate( RectTransform layoutRoot )
		{
			foreach( LayoutGroup group in layoutRoot.GetComponents<LayoutGroup>() )
			{
				group.CalculateLayoutInputHorizontal();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown( PointerEventData eventData );
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp( PointerEventData eventData );
	}
}
