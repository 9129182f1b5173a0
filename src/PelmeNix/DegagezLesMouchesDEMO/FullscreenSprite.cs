/*
 * Scales a sprite so it covers the main orthographic camera's view and centers it at the origin.
 * Awake records the starting scale, and SetFullScreen compares the camera aspect with the sprite's
 * width/height ratio: a wider camera scales to match widths, otherwise heights, so the other axis
 * may overflow. Example: 17.8×10 view and 10×10 sprite give a factor of 1.78. Update retries each
 * frame until a sprite exists.
 */
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	public class FullscreenSprite : MonoBehaviour
	{
		private static readonly object syncobj = new object();

		#region public Fields

		public bool fullscreened;
		public Vector3 initialLocalScale;

		#endregion public Fields

		#region private methods

		private void Awake()
		{
			lock (syncobj)
			{
			initialLocalScale = transform.localScale;
			if (!fullscreened)
			{
				SetFullScreen();
			}
		}
		}

		// Update is called once per frame
		private void Update()
		{
			lock (syncobj)
			{
			if (!fullscreened)
			{
				SetFullScreen();
			}
		}
		}

		#endregion private methods

		#region public members

		public void SetFullScreen()
		{
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

			if (spriteRenderer != null && spriteRenderer.sprite != null)
			{
				float width = Camera.main.aspect;
				float height = Camera.main.orthographicSize * 2.0f;
				Vector2 cameraSize = new Vector2(Camera.main.aspect * height, height);
				Vector2 spriteSize = spriteRenderer.sprite.bounds.size;
				float ratio = spriteSize.x / spriteSize.y;
				Vector2 newScale = new Vector2(initialLocalScale.x, initialLocalScale.y);
				if (width >= ratio)
				{
					newScale *= cameraSize.x / spriteSize.x;
				}
				else
				{
					newScale *= cameraSize.y / spriteSize.y;
				}

				transform.position = new Vector2(0.0f, 0.0f);
				transform.localScale = newScale;

				fullscreened = true;
			}
		}

		#endregion public members
	}
}
