// Stand-in for Unity (the host engine, not rebuilt): camera, sprites, renderers, text meshes and 2D physics.
// Nothing is drawn: the host prints what would be shown.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic camera over a screen of Screen.width by Screen.height pixels.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main => Host.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(
			(position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
			(position.y / Screen.height - 0.5f) * 2 * orthographicSize,
			position.z);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var offset = position - transform.position;
			return new Vector3(
				(offset.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
				(offset.y / (2 * orthographicSize) + 0.5f) * Screen.height,
				offset.z);
		}
	}

	public class Texture2D : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		/// <summary>Local bounds at 100 pixels per unit, centred on the pivot.</summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name, rect = rect };
	}

	public class Material : Object { }

	public class Font : Object
	{
		public Material material;

		public Font(string name)
		{
			this.name = name;
			material = new Material { name = name };
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public Bounds bounds => new Bounds(transform.position,
			sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.localScale));
	}

	public enum TextAnchor { MiddleCenter = 4 }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text;
		public Font font;
		public TextAnchor anchor;
		public int fontSize;
		public Color color = Color.white;
	}

	/// <summary>A UI object's rectangle in screen pixels; the host sets its size.</summary>
	public class RectTransform : Component
	{
		public Rect rect;
		public Vector2 anchorMin, anchorMax, pivot;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float gravityScale = 1f;
		public Vector2 velocity;
		private bool sleeping;

		public void Sleep() => sleeping = true;
		public void WakeUp() => sleeping = false;

		private void FixedUpdate()
		{
			if (!sleeping)
			{
				transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
			}
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal abstract bool Contains(Vector2 point);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		// Sized to the sprite when added, as Unity does.
		internal override void Added()
		{
			var sprite = GetComponent<SpriteRenderer>()?.sprite;
			if (sprite != null)
			{
				radius = Math.Max(sprite.bounds.size.x, sprite.bounds.size.y) / 2;
			}
		}

		internal override bool Contains(Vector2 point)
		{
			var offset = (Vector3)point - transform.position;
			var scale = Math.Max(transform.localScale.x, transform.localScale.y);
			return offset.x * offset.x + offset.y * offset.y <= radius * scale * radius * scale;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the enabled collider of an active object that contains the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
		{
			collider = Host.Live.OfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Contains(origin))
		};
	}
}
