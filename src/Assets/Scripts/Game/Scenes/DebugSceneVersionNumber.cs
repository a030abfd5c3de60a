/*
 * On Start, shows the application version, prefixed with "version ", in the Text component that
 * the attribute requires.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugSceneVersionNumber : AbstractMonoBehaviour
{
	Text _text;

	protected override void Start()
	{
		base.Start();
		_text = GetComponent<Text>();

		_text.text = "version " + Application.version;
	}
}
