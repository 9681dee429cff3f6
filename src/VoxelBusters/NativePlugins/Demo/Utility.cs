/*
 * Saves a screenshot once when the component starts, and builds the matching path under persistent
 * data.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour 
	{
		
		void Start()
		{
			Application.CaptureScreenshot("Screenshot.png");
		}
		public static string GetScreenshotPath()
		{
			// The file name must match the one passed to CaptureScreenshot.
			return System.IO.Path.Combine(Application.persistentDataPath, "Screenshot.png");
		}
	}
}
