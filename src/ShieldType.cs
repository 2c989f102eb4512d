// Kinds of PlayerShield; "<name>Shield" is a tooltip key.
public enum ShieldType { None, Fire, Electric, Poison, Kittens, GroundTraps }
