// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: a stand-in. Once initialised every placement is
// ready, and Show plays at once: the device prints the video, which finishes and calls back.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static bool isInitialized { get; private set; }

		static Advertisement() {
			Engine.Resetting += () => isInitialized = false;
		}

		public static void Initialize(string gameId, bool testMode) {
			isInitialized = true;
		}

		public static bool IsReady(string placementId) {
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options) {
			ShowResult result = ShowResult.Failed;
			if (IsReady(placementId)) {
				Engine.Print("Video ad " + placementId + " plays to the end");
				result = ShowResult.Finished;
			}
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
