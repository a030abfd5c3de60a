// Stand-in for the Unity player's scene files (Unity engine): each scene name and the root
// component type(s) that scene holds; the engine stand-in builds a scene's objects from these.
using UnityEngine;

public static class SceneTable
{
    public static void Register()
    {
        EngineHost.RegisterScene("scene_start", typeof(StartScene), typeof(Camera));
        EngineHost.RegisterScene("scene_menu", typeof(MenuScene));
    }
}
