// Stand-in for UnityEngine.UI.Image: keeps its sprite and fill amount (0..1).
namespace UnityEngine.UI {
	public class Image : MaskableGraphic {
		public Sprite sprite;
		float _fillAmount = 1f;
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
	}
}
