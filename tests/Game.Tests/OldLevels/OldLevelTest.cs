using UnityEngine;

/// <summary>Base of the older and test levels' tests: the level's parts as its scene file made them, its end.</summary>
public abstract class OldLevelTest : MenuTest
{
    protected static T Get<T>(object owner, string field)
    {
        // The cast needs the field's exact type; a bool field read as any other T throws.
        return (T)SceneFile.Get(owner, field);
    }

    /// <summary>The phone shaken from side to side for so many frames, then held still.</summary>
    protected static void Shake(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // x flips between 1.5 and -1.5 every frame while z stays at -1, the reading of a phone
            // lying flat.
            EngineHost.SetAcceleration(new Vector3(i % 2 == 0 ? 1.5f : -1.5f, 0f, -1f));
            EngineHost.Step(Program.FrameTime);
        }
        // Left at rest, so later frames read no shake.
        EngineHost.SetAcceleration(new Vector3(0f, 0f, -1f));
    }

    /// <summary>The level's CompleteLevel has run (such a level, in no level list, hands on nowhere).</summary>
    protected static bool Completed(AbstractLevel level)
    {
        return Get<bool>(level, "_isComplete");
    }
}
