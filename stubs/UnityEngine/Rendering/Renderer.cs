// Stand-in for UnityEngine.Renderer: plain state (enabled, materials, lightmap index); bounds from the mesh, sprite or a unit cube.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public int lightmapIndex = -1;
		Material[] mats = { new Material() };
		[NonSerialized] List<Material> owned = new List<Material>();

		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { setFirst(value); } }
		// As in Unity, reading material(s) gives this renderer its own copies, once; assigning one sets it as it is.
		public Material material { get { return mats.Length > 0 ? own(0) : null; } set { setFirst(value); } }
		public Material[] materials {
			get { for(int i = 0; i < mats.Length; i++) own(i); return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}
		void setFirst(Material m) { if(mats.Length == 0) mats = new Material[1]; mats[0] = m; }
		Material own(int i) {
			if(mats[i] != null && !owned.Contains(mats[i])) { mats[i] = new Material(mats[i]); owned.Add(mats[i]); }
			return mats[i];
		}

		public Bounds bounds { get { Bounds l = localBounds(); return Collider.around(transform, l.center, l.size); } }
		internal virtual Bounds localBounds() {
			MeshFilter mf = GetComponent<MeshFilter>();
			return mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0 ? mf.sharedMesh.localBounds() : new Bounds(Vector3.zero, Vector3.one);
		}
	}
}
