// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by EngineHost from the
// scene table the host registers; a load takes place at the start of the next frame.
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public GameObject[] GetRootGameObjects()
        {
            var sceneName = name;
            return EngineHost.LiveObjects().Where(go => go.transform.parent == null && go.scene.name == sceneName).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.ActiveScene);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(sceneName, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, operation);
            return operation;
        }
    }
}
