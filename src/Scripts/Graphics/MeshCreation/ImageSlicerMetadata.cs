using UnityEngine;

/// <summary>
/// What a MeshImageSlicer wrote on each piece it cut from an image: the piece's ID and the pieces it touches
/// </summary>
public class ImageSlicerMetadata : MonoBehaviour
{
    [SerializeField]
    private string _id;

    [SerializeField]
    private GameObject[] _neighbors;

    public string ID
    {
        get { return _id; }
    }

    public GameObject[] Neighbors
    {
        get { return _neighbors; }
    }
}
