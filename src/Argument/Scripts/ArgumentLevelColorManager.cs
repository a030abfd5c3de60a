/*
 * An empty component marked to also run in edit mode; it adds no behaviour beyond its base class.
 */
using UnityEngine;

namespace Levels.Argument {
    [ExecuteInEditMode]
    public class ArgumentLevelColorManager : AbstractMonoBehaviour {
    }
}
