// Called with an asset bundle once it is loaded, or null when it can't be had (UberMind.bundleLoaded).
using UnityEngine;

public delegate void BundleLoadedCallback(AssetBundle bundle);
