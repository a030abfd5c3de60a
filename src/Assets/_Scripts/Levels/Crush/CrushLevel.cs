/*
 * Level subclass that adds no members to AbstractLevel.
 */
namespace Levels.Crush {
    using UnityEngine;

    public class CrushLevel : AbstractLevel {

    }
}
