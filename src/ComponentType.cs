// Components that SwitchComponentActivity switches.
public enum ComponentType { AnimatorComp, RigidbodyComp, ColliderComp }
