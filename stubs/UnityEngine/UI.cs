// Stand-in of Unity's UI event system, UnityEvent, scene management and TextMeshPro: the members the game
// names. The game draws no uGUI, so there is no EventSystem in the scene (EventSystem.current is null).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>Only the size the game sets on a TextMeshPro's rect.</summary>
	public sealed class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
	public struct RaycastResult { public GameObject gameObject; }
	public class EventSystem : Behaviour
	{
		public static EventSystem current { get; set; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
	// The game derives its ad view events from these and never adds a listener or invokes them.
	public abstract class UnityEvent<T0> { }
	public abstract class UnityEvent<T0, T1, T2> { }
}

namespace UnityEngine.SceneManagement
{
	// The game names the namespace (using UnityEngine.SceneManagement) and uses none of its types.
	static class Namespace { }
}

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft = 257, Left = 513, Center = 514, Right = 516 }
	[Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2 }

	public sealed class TMP_FontAsset : UnityEngine.Object { public Material material; }

	public class TextMeshPro : Renderer
	{
		public string text = "";
		public TMP_FontAsset font;
		public Material fontSharedMaterial;
		public float fontSize = 36;
		public FontStyles fontStyle;
		public float lineSpacing;
		public float characterSpacing;
		public TextAlignmentOptions alignment;
		public bool enableWordWrapping = true;
		public Color color = Color.white;
		public RectTransform rectTransform { get; } = new RectTransform();
	}
}

namespace UnityEngine.UI
{
	// The game names the namespace (using UnityEngine.UI) and uses none of its types.
	static class Namespace { }
}
