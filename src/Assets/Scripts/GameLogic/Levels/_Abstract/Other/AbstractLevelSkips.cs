/*
 * Empty abstract base deriving from AbstractMonoBehaviour, which the level-specific skip
 * components extend.
 */
using UnityEngine;
using DG.Tweening;

public abstract class AbstractLevelSkips : AbstractMonoBehaviour {
}
