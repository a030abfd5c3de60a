using System;

/// <summary>
/// A 2D area of a scene, as a SceneArea2D marks it; nothing reads its shape at runtime, so it holds none
/// </summary>
[Serializable]
public class Area2D
{
}
