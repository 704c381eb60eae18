/*
 * Holds resource path constants; only the iOS GameUI data path is public.
 */
using UnityEngine;

namespace StemFramework
{
	public static class PlatformConfig 
	{
		private const string ANDROID_PATH = "PlatformDependent/Android/";
		private const string IOS_PATH = "PlatformDependent/iOS/";
		public const string GAMEUI_DATA_PATH = "Data/PlatformDependent/iOS/GameUI";
	}
}
