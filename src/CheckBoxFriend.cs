/*
 * A friend row with a photo, a name and a toggle. current_value follows the last state known to
 * the row, so onChange fires signalOnCheckBoxClick only when the toggle differs from it, not for
 * changes made through Params, select or deselect.
 */
using UnityEngine;
using Signals;

public class CheckBoxFriend : MonoBehaviour {
	public class Params {
		public SocialFriend	friend;
		public bool			is_selected;
	};

	public CandyLabel		playerNameLabel;
	public ChildPrefab		prefabPhoto;
	public GGButton			button;
	public UIToggle			checkBox;
	public UIDragScrollView	dragScroll;

	[System.NonSerialized]
	public SignalSocialFriend signalOnCheckBoxClick = new SignalSocialFriend();
	
	Params					check_box_info;
	bool					current_value;

	/// <summary>
	/// Keeps the Params so that onChange can report which friend changed.
	/// </summary>
	public void createCheckBoxFriend(Params check_box_info) {
		this.check_box_info = check_box_info;
		
		var photo = prefabPhoto.create<WebSprite>();
		photo.spriteUrl = check_box_info.friend.photo;
		
		playerNameLabel.text = check_box_info.friend.name;

		// current_value is set together with the toggle, so a change notice caused by this setup
		// finds no difference and stays silent.
		current_value = check_box_info.is_selected;
		checkBox.value = check_box_info.is_selected;

		button.signalOnClick.AddListener(onCheckBoxClick);
	}

	public bool isSelected() {
		return checkBox.value;
	}
	/// <summary>
	/// select and deselect update current_value first, so these changes made by code raise no
	/// signal.
	/// </summary>
	public void select() {
		current_value = true;
		checkBox.value = true;
	}

	public void deselect() {
		current_value = false;
		checkBox.value = false;
	}

	/// <summary>
	/// Fires once for each real change. For example, if current_value is false and the toggle turns
	/// true, it sends the friend and stores true; a second notice with the same value is ignored.
	/// </summary>
	public void onChange() {
		if (checkBox.value != current_value)
		{
			current_value = checkBox.value;
			signalOnCheckBoxClick.Invoke(check_box_info.friend);
		}
	}

	void onCheckBoxClick() {
	}
}
