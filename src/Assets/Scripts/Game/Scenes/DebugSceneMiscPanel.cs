/*
 * Subscribes a handler to the butterfly-save button's click event when the panel wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSceneMiscPanel : AbstractMonoBehaviour
{
	[SerializeField] UISimpleButton _saveButterflyButton;

	protected override void Awake()
	{
		base.Awake();
		_saveButterflyButton.OnClickEvent += OnSaveButterflyPressed;
	}

	void OnSaveButterflyPressed()
	{
	}
}
