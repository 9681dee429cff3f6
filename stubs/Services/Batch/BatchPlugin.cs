// Stands in for the Batch Unity plugin (BatchPlugin, the scene component) and the types the first
// commit's Batch.cs names. No network: push set-up is remembered and starting the plugin prints its
// key to the console.
using UnityEngine;

namespace Batch
{
    public class Config
    {
        public string AndroidAPIKey;
    }

    public class Offer
    {
    }

    public class Feature
    {
    }

    public class CodeErrorInfo
    {
    }

    public class PushModule
    {
        public string GCMSenderID { get; set; }

        internal bool IsSetUp { get; private set; }

        public void Setup()
        {
            IsSetUp = true;
        }
    }

    public class BatchPlugin : MonoBehaviour
    {
        public PushModule Push { get; } = new PushModule();

        public void StartPlugin(Config config)
        {
            Debug.Log("Batch started with API key " + config.AndroidAPIKey
                + (Push.IsSetUp ? ", push set up with sender ID " + Push.GCMSenderID : ""));
        }
    }
}
