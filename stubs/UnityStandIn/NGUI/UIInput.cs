// Stand-in for NGUI's UIInput: the text typed into a field (serialized); the Host sets `value`
// to type.
using UnityEngine;

public class UIInput : MonoBehaviour {
	[SerializeField]
	string _value = "";

	public string value {
		get { return _value; }
		set { _value = value ?? ""; }
	}
}
