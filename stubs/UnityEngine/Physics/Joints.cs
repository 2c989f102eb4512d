// Stand-in for UnityEngine.Joint and its kinds (HingeJoint, FixedJoint, ConfigurableJoint, CharacterJoint) with their limit structs: settings kept, nothing constrained.
namespace UnityEngine {
	public enum ConfigurableJointMotion { Locked, Limited, Free }

	/// <summary>
	/// Unity's JointLimits also has min and bounciness; this stub keeps only max.
	/// </summary>
	public struct JointLimits {
		public float max;
	}

	public struct SoftJointLimit {
		public float limit;
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
		public float breakForce = Mathf.Infinity;
	}

	public class HingeJoint : Joint {
		public JointLimits limits;
		public bool useLimits;
	}

	public class FixedJoint : Joint { }

	public class CharacterJoint : Joint { }

	public class ConfigurableJoint : Joint {
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
		public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit;
	}
}
