namespace Levels.WakeUp {
    using UnityEngine;

    /// <summary>
    /// The wake up chapter names the parts of a position posX, posY and posZ: these forward to the
    /// global TransformExtensions. Being in this namespace, they are found first by this chapter's calls.
    /// </summary>
    public static class WakeUpTransformExtensions {
        public static void SetLocalPosition (this Transform transform, float? posX = null, float? posY = null, float? posZ = null) {
            TransformExtensions.SetLocalPosition(transform, posX, posY, posZ);
        }

        public static void SetPosition (this Transform transform, float? posX = null, float? posY = null, float? posZ = null) {
            TransformExtensions.SetPosition(transform, posX, posY, posZ);
        }
    }
}
