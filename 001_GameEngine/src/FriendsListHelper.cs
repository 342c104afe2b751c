/*
 * Holds the friends overlay's scene references as public fields. It also offers parameterless
 * private methods that each forward one action to the FriendsOverlay singleton, so the behaviour
 * itself lives in FriendsOverlay.Instance.
 */
using UnityEngine;

public class FriendsListHelper : MonoBehaviour {
	
	public Transform _friendsButton;
	public UIScrollList _friendsScrollList;
	public UITextField _addFriendTextField;
	public GameObject _friendListItem;
	public Transform _friendDropdownMenu;
	public GameObject _chatListItem;
	public FriendListViewContainer _viewContainer;
	public UITextField _chatTextField;
	public UIScrollList _chatScrollList;
    public SpriteText OverlayTitle;
    public PackedSprite Background;
    public GameObject OpenButton;
    public GameObject CloseButton;
    public UIButton BackButton;
    public ScrollBar friendsScrollBar;
	public ScrollBar chatScrollBar;
	public ChallengePopup ChallengePopup;
	public NotificationIndicator NotificationIndicator;
	public UIButton BackgroundBlocker;
	public SpriteText OnlineCountText;
	public UIButton ProfileButton;
	
	private void Show()
	{
		FriendsOverlay.Instance.Show();
	}
	
	private void AddFriend()
	{
		FriendsOverlay.Instance.AddFriend();
	}

	private void Refresh()
	{
		FriendsOverlay.Instance.UpdateFriends();
	}
	
	private void Chat()
	{
		FriendsOverlay.Instance.Chat();
	}
	
	private void Profile(){
		FriendsOverlay.Instance.ProfileSelf();
	}
	
	
	private void RemoveFriend()
	{
		FriendsOverlay.Instance.RemoveFriend();
	}
	
	/// <summary>
	/// A background press clears the current selection rather than closing the overlay.
	/// </summary>
	private void BgButtonPressed()
	{
		FriendsOverlay.Instance.UnselectItem();
	}
	
	private void ChatSendMessage()
	{
		FriendsOverlay.Instance.ChatSendMessage();
	}
	
	private void Back()
	{
		FriendsOverlay.Instance.Back();
	}
	
	private void Hide()
	{
		// Guarded by FriendsOverlay.Visible, so hiding an overlay that is already hidden does
		// nothing.
		if ( FriendsOverlay.Visible )
		{
			FriendsOverlay.Instance.Hide();
		}
	}
	
}
