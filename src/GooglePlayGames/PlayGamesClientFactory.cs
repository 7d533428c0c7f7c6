using UnityEngine;
using GooglePlayGames.BasicApi;
using System.Runtime.CompilerServices;
using GooglePlayGames.Android;
using GooglePlayGames;

namespace GooglePlayGames
{
	/// <summary>
	/// Creates new Play Games client objects.
	/// </summary>
	internal class PlayGamesClientFactory
	{
		/// <summary>
		/// Holds no state; callers use the static method instead.
		/// </summary>
		public PlayGamesClientFactory()
		{
		}

		/// <summary>
		/// Returns a stub client inside the Unity editor, where the Android client cannot run;
		/// every other build gets the Android client.
		/// </summary>
		internal static IPlayGamesClient GetPlatformPlayGamesClient()
		{
			if (Application.isEditor)
			{
				return new DummyClient();
			}
			return new AndroidClient();
		}
	}

	/// <summary>
	/// Build version information of the plugin.
	/// </summary>
	public class PluginVersion
	{
		/// <summary>
		/// The version integer.
		/// </summary>
		public const int VersionInt = 2306;
		/// <summary>
		/// The version string.
		/// </summary>
		public const string VersionString = "0.9.02";
		/// <summary>
		/// The minimum google play core services version code.
		/// </summary>
		public const long MinGmsCoreVersionCode = 4452000;
	}
}
