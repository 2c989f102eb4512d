// Stand-ins for UnityEngine.Mesh and MeshFilter: real vertex arrays (copied in and out, as in Unity), nothing drawn.
using System;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Color[] _colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }

		internal Bounds localBounds() {
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach(Vector3 v in _vertices) b.Encapsulate(v);
			return b;
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		[NonSerialized] Mesh owned;
		// As in Unity, reading mesh gives this filter its own copy of the shared mesh, once.
		public Mesh mesh {
			get {
				if(owned == null || sharedMesh != owned) {
					owned = sharedMesh == null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
					if(sharedMesh != null) owned.name = sharedMesh.name + " Instance";
					sharedMesh = owned;
				}
				return owned;
			}
		}
	}
}
