// Stand-in for the Unity Ads service (UnityEngine.Advertisements): there is no ad network here, so no ad is ever
// ready and none is shown.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static string gameId { get; private set; }
		public static void Initialize(string appId) => gameId = appId;
		public static bool IsReady() => false;
		public static void Show(string placementId) {}
	}
}
