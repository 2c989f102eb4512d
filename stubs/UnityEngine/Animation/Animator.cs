// Stand-in for UnityEngine.Animator: parameters are kept; each layer's current state is what Play last set (no controller, transitions or blending).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum HumanBodyBones { Hips, LeftHand }

	// The state of one layer; nameHash is StringToHash of "Layer.State" (or of the dotted path given to Play), 0 before any state.
	public struct AnimatorStateInfo {
		internal int hash;
		public int nameHash { get { return hash; } }
	}

	public class Animator : Behaviour {
		// The controller's layers with their current states and weights.
		[Serializable] internal class Layer { public string name, state; public float weight; }

		public float speed = 1f;
		public bool applyRootMotion = true;
		List<Layer> layers = new List<Layer> { new Layer { name = "Base Layer" } };
		Dictionary<string, double> parameters = new Dictionary<string, double>();

		// FNV-1a over the characters of the name.
		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach(char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
		// A trigger stays set: there are no transitions to consume it.
		public void SetTrigger(string name) { parameters[name] = 1; }
		public float GetFloat(string name) { return (float)get(name); }
		public int GetInteger(string name) { return (int)get(name); }
		public bool GetBool(string name) { return get(name) != 0; }
		double get(string name) { double v; parameters.TryGetValue(name, out v); return v; }

		public int layerCount { get { return layers.Count; } }
		// The base layer always weighs 1; layers are added as Play or SetLayerWeight name them.
		public float GetLayerWeight(int layer) { return layer == 0 ? 1f : layer < layers.Count ? layers[layer].weight : 0f; }
		public void SetLayerWeight(int layer, float weight) { at(layer).weight = weight; }
		Layer at(int i) {
			while(layers.Count <= i) layers.Add(new Layer { name = "Layer " + layers.Count });
			return layers[i];
		}

		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			string s = layer < layers.Count ? layers[layer].state : null;
			return new AnimatorStateInfo { hash = s == null ? 0 : StringToHash(s) };
		}
		// "State" is taken as "Layer.State" of the given layer; a dotted path is kept as given; layer -1 is the base layer.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			int dot = stateName.IndexOf('.');
			if(layer < 0) layer = 0;
			Layer target = at(layer);
			target.state = dot < 0 ? target.name + "." + stateName : stateName;
		}

		public Quaternion rootRotation { get { return transform.rotation; } }
		// The descendant named after the bone ("Hips", "LeftHand"), or null.
		public Transform GetBoneTransform(HumanBodyBones bone) { return find(transform, bone.ToString()); }
		static Transform find(Transform t, string name) {
			foreach(Transform c in t.children) {
				Transform f = c.name == name ? c : find(c, name);
				if(f != null) return f;
			}
			return null;
		}
	}
}
