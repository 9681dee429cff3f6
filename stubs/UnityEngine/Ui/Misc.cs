/*
 * Stands in for the namespaces UnityEngine.Tilemaps and UnityEngine.Assertions (the game's files
 * import them but call none of their members), and for the standard asset
 * UnityStandardAssets.Utility.AutoMoveAndRotate as PlayerBallMesh uses it: moves and rotates its
 * object by the given amounts per second, in the given space.
 */
using System;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityStandardAssets.Utility
{
    public class AutoMoveAndRotate : MonoBehaviour
    {
        [Serializable]
        public class Vector3andSpace
        {
            public Vector3 value;
            public Space space = Space.Self;
        }

        public Vector3andSpace moveUnitsPerSecond;
        public Vector3andSpace rotateDegreesPerSecond;

        private void Update()
        {
            if (moveUnitsPerSecond != null)
                transform.Translate(moveUnitsPerSecond.value * Time.deltaTime, moveUnitsPerSecond.space);
            if (rotateDegreesPerSecond != null)
                transform.Rotate(rotateDegreesPerSecond.value * Time.deltaTime, rotateDegreesPerSecond.space);
        }
    }
}
