/*
 * Declares a component with no members beyond those inherited from AbstractMonoBehaviour.
 */
using UnityEngine;

namespace Levels.Discovery2
{
	public class Discovery2LevelNavigationLinePoint : AbstractMonoBehaviour
	{
		
	} 
}
