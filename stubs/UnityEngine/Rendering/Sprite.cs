// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot, 100 pixels to the unit; Resources gives a blank 100-pixel one.
namespace UnityEngine {
	public class Sprite : Object {
		Texture2D _texture;
		Rect _rect;
		Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { _texture = texture, _rect = rect, pivot = pivot };
		}
		internal static Sprite blank() { return Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f)); }

		public Texture2D texture { get { return _texture; } }
		public Bounds bounds {
			get {
				Vector3 size = new Vector3(_rect.width / 100f, _rect.height / 100f, 0f);
				return new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f), size);
			}
		}
	}
}
