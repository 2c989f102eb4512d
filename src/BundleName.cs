// Level asset bundles; DB keeps each as loaded under "bundle<name>".
public enum BundleName { None, Pyramid, Factory }
