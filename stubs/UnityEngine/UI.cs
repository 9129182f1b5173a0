// Stand-in for Unity's UI, its event system and the TextMesh Pro package (the host, not rebuilt).
// UI objects sit in screen pixels: their transform.position is a screen position.
using System;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Slider : Behaviour
	{
		public float minValue, maxValue = 1;
		private float current;

		public float value
		{
			get => current;
			set => current = Mathf.Clamp(value, minValue, maxValue);
		}
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			private event Action calls;

			public void AddListener(Action call) => calls += call;
			public void Invoke() => calls?.Invoke();
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Clicks the button that the host's mouse went down on; the pointer is over UI for that frame.</summary>
	public class EventSystem : Behaviour
	{
		public static EventSystem current { get; private set; }

		public bool IsPointerOverGameObject(int pointerId) => Input.mouseDown && Input.pressed != null;

		private void OnEnable() => current = this;

		private void Update()
		{
			if (IsPointerOverGameObject(-1) && Input.pressed.activeInHierarchy)
			{
				Input.pressed.GetComponent<Button>()?.onClick.Invoke();
			}
		}
	}
}

namespace TMPro
{
	public abstract class TMP_InputValidator
	{
		public abstract char Validate(ref string text, ref int pos, char ch);
	}

	public enum TextAlignmentOptions { Center = 514 }

	public class TMP_Text : Graphic
	{
		public string text;
		public float fontSize = 36;
		public TextAlignmentOptions alignment;
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }
}
