/*
 * Declares a component with no members beyond those it inherits from AbstractMonoBehaviour.
 */
using UnityEngine;

public class ClockLevelCharacterHair : AbstractMonoBehaviour {

}
