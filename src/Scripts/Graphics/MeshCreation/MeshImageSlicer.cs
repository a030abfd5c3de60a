using UnityEngine;

/// <summary>
/// Cuts a puzzle's image into mesh pieces, each with its ImageSlicerMetadata. The cutting is done in the
/// editor and the pieces are saved with the scene, so at runtime the component only marks the puzzle.
/// </summary>
public class MeshImageSlicer : MonoBehaviour
{
}
