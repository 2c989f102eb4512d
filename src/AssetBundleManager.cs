// Downloads the level asset bundles (the pyramid and factory locations) through WWW's cache, showing PopupContentLoad while one downloads, and hands each to its callbacks.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : MonoBehaviour {

	// Callbacks by the bundle they wait for; a bundle asked for again while it downloads is not downloaded twice.
	Dictionary<BundleName, BundleLoadedCallback> waiting = new Dictionary<BundleName, BundleLoadedCallback>();
	AssetBundle currentBundle;

	public static BundleName bundleForLevel(int level) {
		switch (new LevelMainInfo(level).locationIndex) {
			case 2: return BundleName.Pyramid;
			case 4: return BundleName.Factory;
		}
		return BundleName.None;
	}

	/// <summary>
	/// True for a built-in level or one whose bundle is already loaded.
	/// </summary>
	public bool isCanLoadLevel(int level) {
		BundleName name = bundleForLevel(level);
		return name == BundleName.None || DB.obj.isBundleLoaded(name);
	}

	/// <summary>
	/// Downloads the level's bundle into the cache and calls done once it is there; a failed
	/// download doesn't call it.
	/// </summary>
	public void preloadAndLoad(Callback done, int level) {
		getBundle(delegate(AssetBundle bundle) {
			if (bundle != null) {
				clearCurrentBundle();
				done();
			}
		}, bundleForLevel(level));
	}

	/// <summary>
	/// The callback gets the bundle, or null when it can't be had.
	/// </summary>
	public void getBundle(BundleLoadedCallback callback, BundleName name) {
		if (waiting.ContainsKey(name)) {
			waiting[name] += callback;
			return;
		}
		waiting[name] = callback;
		StartCoroutine(download(name));
	}

	IEnumerator download(BundleName name) {
		PopupContentLoad popup = null;
		if (!DB.obj.isBundleLoaded(name))
			popup = Popup.createPopup(PopupType.ContentLoad) as PopupContentLoad;

		WWW www = WWW.LoadFromCacheOrDownload(DB.obj.getBundleURL() + name, DB.obj.getBundleVersion());
		while (!www.isDone) {
			// A scene load on the way takes the popup with it.
			if (popup != null)
				popup.progress.setProggress(www.progress);
			yield return null;
		}

		AssetBundle bundle = www.assetBundle;
		if (bundle != null)
			DB.obj.bundleLoaded(name);
		else
			Debug.Log("BUNDLE " + name + " NOT LOADED: " + www.error);
		if (popup != null) {
			popup.progress.setProggress(1f);
			popup.closeMe();
		}

		currentBundle = bundle;
		BundleLoadedCallback callback = waiting[name];
		waiting.Remove(name);
		callback(bundle);
	}

	/// <summary>
	/// Unloads the last bundle handed out; what was made from it stays.
	/// </summary>
	public void clearCurrentBundle() {
		if (currentBundle != null)
			currentBundle.Unload(false);
	}
}
