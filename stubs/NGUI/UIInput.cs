// Stand-in for the NGUI toolkit's UIInput: keeps its value, shows it in its label, validates typed
// characters and calls its handlers. No keyboard is attached here: the host hands typed text to
// Insert, as a device's keyboard does to the selected input.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>The label that shows the value (or, while it is empty, the hint).</summary>
	public UILabel label;

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";

	/// <summary>The hint shown while the input is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value)
				return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
			SendMessage("OnWiredChange", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	public bool isSelected { get; private set; }

	/// <summary>
	/// A placeholder file's click wiring of an input is part of its onChange list (the value's change
	/// sends it OnWiredChange), so a tap on the input runs none of it.
	/// </summary>
	void OnWiredClick(System.Action call)
	{
	}

	protected virtual void OnSelect(bool isSelected)
	{
		this.isSelected = isSelected;
	}

	/// <summary>
	/// Takes typed text in place of the value (selected whole on focus, as NGUI selects it), each
	/// character passed through onValidate, which drops it by answering 0.
	/// </summary>
	public void Insert(string typed)
	{
		string result = "";
		foreach (char c in typed)
		{
			char added = onValidate != null ? onValidate(result, result.Length, c) : c;
			if (added != 0)
				result += added;
		}
		value = result;
	}

	/// <summary>Ends the typing, as the keyboard's done key does: the submit handlers run.</summary>
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	void UpdateLabel()
	{
		if (label != null)
			label.text = mValue.Length > 0 ? mValue : mDefaultText;
	}

	protected virtual void Update()
	{
	}
}
