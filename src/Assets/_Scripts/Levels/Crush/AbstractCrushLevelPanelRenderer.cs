/*
 * Abstract base with no members, shared by the Hand, Heart and Money panel renderers.
 */
namespace Levels.Crush {
    using UnityEngine;

    public abstract class AbstractCrushLevelPanelRenderer : AbstractMonoBehaviour {

    }
}
