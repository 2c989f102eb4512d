// Stand-in for the rewarded-video ad network behind ADSManager: an ad is ready, plays for a second of unscaled time and reports it was watched.
using System;

public static class AdService {
	public static bool isReady = true;
	public const float length = 1f;

	// Calls done on a later frame: true when the ad was watched, false when none was ready.
	public static void show(Action<bool> done) {
		bool ready = isReady;
		PluginCalls.later(() => done(ready), ready ? length : 0f);
	}
}
