/*
 * Starts Batch push messaging: sets the sender ID, sets up push, then starts the plugin with the
 * Android API key.
 */
using UnityEngine;
using Batch;

public class BatchMainMenu : MonoBehaviour {
	// share the BatchPlugin reference in the Scene
	public BatchPlugin BatchPlugin;

	private string APIKey = "YOUR_BATCH_API_KEY";
	void Start() {
        BatchPlugin.Push.GCMSenderID = "YOUR_GCM_SENDER_ID";
		Config config = new Config();
		config.AndroidAPIKey = APIKey;

		BatchPlugin.Push.Setup();
		BatchPlugin.StartPlugin(config);
	}
}
