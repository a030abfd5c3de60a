/*
 * Declares no members of its own, so it only carries AbstractMonoBehaviour into edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuSceneEditorHelper : AbstractMonoBehaviour
{
}
