namespace PhotonLink
{
	public static class PhotonLinkGameConfig
	{
		/// <summary>
		/// Used to identify Event app in GlobalTouchController.
		/// </summary>
		public const string EVENT_APP_ID = "YOUR_EVENT_APP_ID";

		/// <summary>
		/// Other assemblies copy this constant's value when they compile, so rebuild them after
		/// changing it.
		/// </summary>
		public const string BUNDLE_ID = "com.example.games.lightsmith";
	}
}
