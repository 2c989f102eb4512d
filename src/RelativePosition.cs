// Where ChainRope starts its slide, matched by name.
public enum RelativePosition { Start, End, Free }
