using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On/off switch. Setting isOn from code only updates the checkmark; a tap flips the value and
/// raises eventValueChanged with the new one.
/// </summary>
public class UIToggle : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private GameObject checkmark;

	private bool m_IsOn;

	public event Action<bool> eventValueChanged;

	public bool isOn
	{
		get { return m_IsOn; }
		set
		{
			m_IsOn = value;
			checkmark.SetActive(value);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		isOn = !isOn;
		eventValueChanged.InvokeSafe(isOn);
	}
}
