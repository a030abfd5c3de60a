/*
 * Debug button that shows a target object's name and raises OnPressEvent with that target when the
 * UISimpleButton beside it is clicked. Setup assigns both the target and the label, and until it
 * is called the event passes null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DebugSceneNavButton : AbstractMonoBehaviour
{
	[SerializeField] Text _text;
	GameObject _target;
	UISimpleButton _button;

	public event Action<GameObject> OnPressEvent;

	protected override void Awake()
	{
		base.Awake();
		// Needs a UISimpleButton on the same GameObject.
		_button = GetComponent<UISimpleButton>();
		_button.OnClickEvent += OnPressed;
	}


	void OnPressed()
	{
		OnPressEvent?.Invoke(_target);
	}

	public void Setup(GameObject target)
	{
		_target = target;
		_text.text = target.name;
	}
}
