// Called with an asset bundle once it is loaded (UberMind.bundleLoaded).
using UnityEngine;

public delegate void BundleLoadedCallback(AssetBundle bundle);
