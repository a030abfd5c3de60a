using System.Collections;
using UnityEngine;


// The game's clock per time layer. Every behaviour reads its frame delta through here, so a layer
// can be given its own time; the game has a single layer, Default, which runs on the engine's
// (globally scaled) time. ignoreGlobalTime reads the unscaled time instead.
public static class TimeManager
{
#region Types

    public enum Layer
    {
        Default,
    }

    public static class Delta
    {
        public static float GetDelta(Layer layer, bool ignoreGlobalTime)
        {
            return ignoreGlobalTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }

#endregion // Types


#region Coroutines

    // Waits the given seconds of the layer's time on the given behaviour.
    public static Coroutine WaitForSeconds(MonoBehaviour behaviour, float seconds, Layer layer, bool ignoreGlobalTime)
    {
        return behaviour.StartCoroutine(waitForSeconds_cr(seconds, layer, ignoreGlobalTime));
    }

    private static IEnumerator waitForSeconds_cr(float seconds, Layer layer, bool ignoreGlobalTime)
    {
        float t = 0f;

        while (t < seconds)
        {
            yield return null;
            t += Delta.GetDelta(layer, ignoreGlobalTime);
        }
    }

#endregion // Coroutines
}
