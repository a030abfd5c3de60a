/*
 * Empty marker component; NavigationPuzzle uses only the transforms of these objects as path
 * points.
 */
using UnityEngine;

namespace Puzzles.Navigation
{
    public class NavigationPuzzlePoint : AbstractMonoBehaviour
    {

    }
}
