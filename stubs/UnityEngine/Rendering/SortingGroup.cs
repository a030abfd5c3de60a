// Stand-in for UnityEngine.Rendering.SortingGroup (Unity engine): keeps the group's sorting order and layer.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
