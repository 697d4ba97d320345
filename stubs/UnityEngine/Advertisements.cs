// Stand-in for the Unity Ads service: ready once initialized, but for the placements that a test
// keeps in loading; it keeps the game id it was initialized with. A shown ad answers at once through
// ShowOptions.resultCallback with nextResult, which a test may set (Finished by default), or with
// Failed before the service is initialized. No ad is fetched or shown. A banner answers through
// BannerOptions.showCallback when shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public class BannerOptions {
		public Action showCallback;
	}

	public class MetaData {
		public readonly string category;
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public MetaData(string category) { this.category = category; }
		public void Set(string key, object value) => values[key] = value;
	}

	public static class Advertisement {
		public static bool isSupported = true;
		public static bool debugMode;
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }
		public static string gameId { get; private set; }
		public static readonly HashSet<string> loading = new HashSet<string>();
		public static ShowResult nextResult = ShowResult.Finished;
		public static readonly List<string> shown = new List<string>();
		public static readonly Dictionary<string, MetaData> metaData = new Dictionary<string, MetaData>();

		public static void Initialize(string gameId, bool testMode = false) {
			Advertisement.gameId = gameId;
			isInitialized = true;
		}
		public static bool IsReady() => isInitialized;
		public static bool IsReady(string placementId) => isInitialized && !loading.Contains(placementId);
		public static void SetMetaData(MetaData data) => metaData[data.category] = data;

		public static void Show(string placementId, ShowOptions options = null) {
			if (!isInitialized) {
				options?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			shown.Add(placementId);
			isShowing = true;
			options?.resultCallback?.Invoke(nextResult);
			isShowing = false;
		}

		public static class Banner {
			public static void Load(string placementId) { }

			public static void Show(string placementId, BannerOptions options = null) {
				shown.Add(placementId);
				options?.showCallback?.Invoke();
			}
		}

		/// <summary>Back to a new session's state: not initialized, nothing shown.</summary>
		public static void reset() {
			isSupported = true;
			isInitialized = false;
			gameId = null;
			loading.Clear();
			nextResult = ShowResult.Finished;
			shown.Clear();
			metaData.Clear();
		}
	}
}
