/*
 * Fallback e-reader bridge where each call only logs an unsupported-platform message.
 */
using UnityEngine;

public class GSLEReaderWrapper {
	public static bool isEReaderInstalledOnDevice() {
		GSLDebug.Log ("isEReaderInstalledOnDevice: Your platform is unsupported");
		// Always false, so callers see no reader installed.
		return false;
	}

	public static void launchEReader(string bookId, string position) {
		GSLDebug.Log ("launchEReader: Your platform is unsupported");
	}
}
