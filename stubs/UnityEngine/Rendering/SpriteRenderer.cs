// Stand-in for UnityEngine.SpriteRenderer: keeps its sprite and colour; its bounds are the sprite's.
namespace UnityEngine {
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;

		internal override Bounds localBounds() { return sprite == null ? new Bounds() : sprite.bounds; }
	}
}
