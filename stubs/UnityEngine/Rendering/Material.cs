// Stand-in for UnityEngine.Material: a property bag that keeps what the scripts set; an unset colour reads white, as most shaders default it.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Each property set goes into one dictionary by name, with texture offset and scale kept under
	/// the texture name plus ".offset" or ".scale"; copying clones that dictionary.
	/// </summary>
	public class Material : Object {
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Material() { }
		public Material(Material source) {
			props = new Dictionary<string, object>(source.props);
			name = source.name + " (Instance)";
		}

		T get<T>(string key, T unset) { object v; return props.TryGetValue(key, out v) ? (T)v : unset; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { return get(property, Color.white); }
		public void SetColor(string property, Color value) { props[property] = value; }
		public float GetFloat(string property) { return get(property, 0f); }
		public void SetFloat(string property, float value) { props[property] = value; }
		public void SetTexture(string property, Texture value) { props[property] = value; }

		public Vector2 mainTextureOffset { get { return get("_MainTex.offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return get("_MainTex.scale", Vector2.one); } set { SetTextureScale("_MainTex", value); } }
		public void SetTextureOffset(string property, Vector2 offset) { props[property + ".offset"] = offset; }
		public void SetTextureScale(string property, Vector2 scale) { props[property + ".scale"] = scale; }
	}
}
