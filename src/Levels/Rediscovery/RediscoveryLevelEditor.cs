/*
 * Component marked to run in edit mode that adds no members of its own.
 */
using UnityEngine;

namespace Levels.Rediscovery {

    [ExecuteInEditMode]
    public class RediscoveryLevelEditor : AbstractMonoBehaviour{
    }
}
