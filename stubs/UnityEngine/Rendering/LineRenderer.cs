// Stand-in for UnityEngine.LineRenderer: keeps its points (an index out of range is an error, as in Unity), nothing drawn.
namespace UnityEngine {
	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) {
			if(index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
		public void SetWidth(float start, float end) { }
	}
}
