// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        internal static void ProcessFrame()
        {
        }
    }
}
