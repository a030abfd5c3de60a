/*
 * Component with no members beyond those of AbstractMonoBehaviour.
 */
namespace Levels.Crush {
    using UnityEngine;

    public class CrushLevelButton : AbstractMonoBehaviour {

    }
}
