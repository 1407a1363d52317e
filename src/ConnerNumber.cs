/*
 * Corner badge showing an integer. isShowed toggles the container only on a real change, while
 * setting value always rewrites the label, even with the same number.
 */
using UnityEngine;

public class ConnerNumber : MonoBehaviour
{
	public GameObject container;
	public UILabel number;

	int _value;
	bool _isShowed = true;

	public bool isShowed
	{
		get{ return _isShowed; }
		set
		{
			if (value != _isShowed)
			{
				container.SetActive(_isShowed = value);
			}
		}
	}

	public int value
	{
		get{ return _value; }
		set{ _SetValue(value); }
	}

	void _SetValue(int newValue)
	{
		_value = newValue;
		number.text = _value.ToString();
	}
}
