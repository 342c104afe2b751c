/*
 * Runs one overlay that lasts across scenes: it lists friends, counts unread chat and waiting
 * requests, and shows a chat, the player's profile or an incoming challenge. Init must run before
 * Show, Hide or any button handler, since they all use the helper that Init finds on the prefab
 * instance. Init also subscribes handlers to MessageReplyHandler's static events. Server replies
 * come back through MessageCreator callbacks that rebuild the scroll lists. A pushed chat message
 * or challenge is either shown at once or added to the notification count. FriendMatchHandler
 * waits for the state machine to reach the main game before it sends a challenge.
 */
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

/// <summary>
/// The friends overlay above every menu: the friends list with its requests and online status,
/// the chat with a friend, the player's own profile, and the popup of an incoming challenge.
/// LoginHandler makes it from its prefab once the player's information has arrived.
/// </summary>
public class FriendsOverlay : MonoBehaviour
{
	public enum ViewState
	{
		FRIENDS,
		PROFILE,
		CHAT
	}

	/// <summary>
	/// Set only by the Instance getter and cleared by DeleteFriendOverlay.
	/// </summary>
	private static FriendsOverlay instance;

	public static bool Visible { get; private set; }

	private FriendsListHelper helper;
	private List<FriendInformation> friends = new List<FriendInformation>();
	/// <summary>
	/// Keyed by the sender's user id. Counts the messages that arrived while that sender's chat was
	/// not open, and a missing key means zero.
	/// </summary>
	private readonly Dictionary<int, int> unreadMessages = new Dictionary<int, int>();
	private ViewState viewState = ViewState.FRIENDS;
	private FriendMatchHandler friendMatchHandler;

	public static FriendsOverlay Instance
	{
		get
		{
			// Unity's bool test treats a destroyed component as false, so a destroyed overlay is
			// replaced by a new one. DontDestroyOnLoad then keeps that one across scene loads.
			if (!instance)
			{
				instance = new GameObject("FriendsOverlay").AddComponent<FriendsOverlay>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public FriendsListItem SelectedItem { get; set; }

	public FriendMatchHandler FriendMatchHandler
	{
		get
		{
			// Made on first use and dropped again by ReleaseFriendMatchHandler, so the next read
			// gives a new handler with no subscription.
			if (friendMatchHandler == null)
				friendMatchHandler = new FriendMatchHandler();
			return friendMatchHandler;
		}
	}

	public void Init(GameObject overlayPrefab)
	{
		// The helper guard makes the prefab instance and the event subscriptions happen once.
		// Later calls only reset the unread counts, close the overlay and fetch the list again.
		if (helper == null)
		{
			GameObject overlay = (GameObject)Instantiate(overlayPrefab);
			// Because the prefab instance is parented here, Destroy in DeleteFriendOverlay removes
			// it too.
			overlay.transform.parent = transform;
			helper = overlay.GetComponent<FriendsListHelper>();
			MessageReplyHandler.FriendsChangedEvent += UpdateFriends;
			MessageReplyHandler.ChatEvent += ChatReceived;
			MessageReplyHandler.ChallengeEvent += ChallengeReceived;
			MessageReplyHandler.ChallengeCancelledEvent += ChallengeCancelled;
		}
		unreadMessages.Clear();
		Hide();
		HideChallengePopup();
		UpdateFriends();
	}

	public static void DeleteFriendOverlay()
	{
		if (!instance)
			return;
		// The events are static and keep their subscribers, so without these removals they would
		// go on calling into the destroyed overlay.
		MessageReplyHandler.FriendsChangedEvent -= instance.UpdateFriends;
		MessageReplyHandler.ChatEvent -= instance.ChatReceived;
		MessageReplyHandler.ChallengeEvent -= instance.ChallengeReceived;
		MessageReplyHandler.ChallengeCancelledEvent -= instance.ChallengeCancelled;
		instance.ReleaseFriendMatchHandler();
		Destroy(instance.gameObject);
		instance = null;
		Visible = false;
	}

	public void Show()
	{
		Visible = true;
		helper.OpenButton.SetActive(false);
		helper.CloseButton.SetActive(true);
		SetView(ViewState.FRIENDS);
		UpdateFriends();
	}

	public void Hide()
	{
		Visible = false;
		// With no selection, Chat and RemoveFriend do nothing until a friend is picked again.
		SelectedItem = null;
		helper._viewContainer.SetViewsActive(false);
		helper.OpenButton.SetActive(true);
		helper.CloseButton.SetActive(false);
	}

	/// <summary>
	/// From the chat or a profile back to the list; from the list, the overlay closes.
	/// </summary>
	public void Back()
	{
		if (viewState == ViewState.FRIENDS)
			Hide();
		else
			SetView(ViewState.FRIENDS);
	}

	private void SetView(ViewState state)
	{
		viewState = state;
		// Exactly one view stays active: the transform paired with the requested state.
		foreach (KeyValuePair<ViewState, Transform> pair in helper._viewContainer.Pairs)
			pair.Value.gameObject.SetActive(pair.Key == state);
	}

	public void UpdateFriends()
	{
		MessageCreator._GetFriends(FriendsReceived);
	}

	/// <summary>
	/// On error, the previous list and its items stay as they were.
	/// </summary>
	private void FriendsReceived(string error, List<FriendInformation> list)
	{
		if (error != null)
		{
			Debug.Log("Friends not received: " + error);
			return;
		}
		friends = list;
		// The old items are cleared before the rebuild, so each reply replaces the whole list.
		helper._friendsScrollList.ClearList(true);
		int online = 0;
		for (int i = 0; i < friends.Count; i++)
		{
			GameObject itemGO = (GameObject)Instantiate(helper._friendListItem);
			helper._friendsScrollList.AddItem(itemGO);
			FriendsListItem item = itemGO.GetComponent<FriendsListItem>();
			// The second argument is true on rows 1, 3, 5 and so on, every other row.
			item.Set(friends[i], i % 2 == 1, helper._friendsScrollList);
			// Unread counts live in unreadMessages and not in the items, so they survive the
			// rebuild.
			item.NewMessages = UnreadFrom(item.playerId);
			if (friends[i].online && friends[i].status == FriendRequestStatus.Accepted)
				online++;
			Debug.Log("Friend: " + friends[i].username + " " + friends[i].status + (friends[i].online ? " online" : " offline"));
		}
		// Pending requests count in the total but never as online. Example: two accepted friends
		// online plus one pending request shows 2/3.
		helper.OnlineCountText.Text = online + "/" + friends.Count;
		UpdateNotifications();
	}

	/// <summary>
	/// The badge counts the requests waiting for this player's answer and the unread messages.
	/// </summary>
	public void UpdateNotifications()
	{
		int count = 0;
		foreach (FriendInformation info in friends)
		{
			// Only requests that other players sent to this player count, not the ones this player
			// sent.
			if (info.status == FriendRequestStatus.Pending && info.receiverId == MainSupport.userId)
				count++;
		}
		foreach (int unread in unreadMessages.Values)
			count += unread;
		// Example: one incoming request plus unread counts of 2 and 1 gives 4.
		helper.NotificationIndicator.Show(count);
	}

	private int UnreadFrom(int friendId)
	{
		int unread;
		// TryGetValue leaves unread at zero when the friend has no entry.
		unreadMessages.TryGetValue(friendId, out unread);
		return unread;
	}

	public void AddFriend()
	{
		string username = helper._addFriendTextField.Text.Trim();
		// A blank or all-space name sends nothing.
		if (username.Length == 0)
			return;
		MessageCreator._AddFriend(delegate(string error)
		{
			if (error != null)
			{
				SimplePopup._PopupSmall().Initialize(string.Empty, error, true, -35);
				return;
			}
			// The field is cleared only on success, so a rejected name stays in the field to be
			// corrected.
			helper._addFriendTextField.Text = string.Empty;
			UpdateFriends();
		}, username);
	}

	public void RemoveFriend()
	{
		if (SelectedItem == null)
			return;
		// The list is fetched again whether or not the removal failed. The id is read before the
		// selection is cleared, and the clearing does not wait for the reply.
		MessageCreator._RemoveFriend(delegate(string error) { UpdateFriends(); }, SelectedItem.playerId);
		SelectedItem = null;
	}

	public void UnselectItem()
	{
		SelectedItem = null;
	}

	/// <summary>
	/// Opens the chat with the selected friend, with the messages the server kept.
	/// </summary>
	public void Chat()
	{
		if (SelectedItem == null)
			return;
		int friendId = SelectedItem.playerId;
		// Unread state for this friend is cleared before the history loads, so opening a chat
		// counts as reading it.
		unreadMessages.Remove(friendId);
		SelectedItem.NewMessages = 0;
		UpdateNotifications();
		SetView(ViewState.CHAT);
		helper._chatScrollList.ClearList(true);
		// If the fetch fails the chat stays empty. Otherwise the messages are appended in the
		// order the server returned them.
		MessageCreator._GetChatMessages(delegate(string error, List<ChatMessageData> messages)
		{
			if (error != null)
				return;
			foreach (ChatMessageData message in messages)
				AddChatItem(message);
		}, friendId);
	}

	public void ChatSendMessage()
	{
		string text = helper._chatTextField.Text.Trim();
		if (SelectedItem == null || text.Length == 0)
			return;
		ChatMessageData message = new ChatMessageData { senderId = MainSupport.userId, receiverId = SelectedItem.playerId, message = text };
		// The message is added to the list only after the server accepts it. The input field is
		// emptied at once, whatever the reply.
		MessageCreator._SendChat(delegate(string error)
		{
			if (error == null)
				AddChatItem(message);
		}, message.receiverId, text);
		helper._chatTextField.Text = string.Empty;
	}

	private void ChatReceived(ChatMessageData message)
	{
		// A message is shown at once only when the overlay is open on the chat with its sender.
		// Otherwise it adds one to that sender's unread count and to the badge.
		if (Visible && viewState == ViewState.CHAT && SelectedItem != null && SelectedItem.playerId == message.senderId)
		{
			AddChatItem(message);
			return;
		}
		Debug.Log("New message from " + GetPlayerName(message.senderId));
		unreadMessages[message.senderId] = UnreadFrom(message.senderId) + 1;
		UpdateNotifications();
	}

	private void AddChatItem(ChatMessageData message)
	{
		GameObject itemGO = (GameObject)Instantiate(helper._chatListItem);
		helper._chatScrollList.AddItem(itemGO);
		itemGO.GetComponent<ChatListItem>().Init(GetPlayerName(message.senderId), message);
		Debug.Log("Chat: " + GetPlayerName(message.senderId) + ": " + message.message);
	}

	public string GetPlayerName(int userId)
	{
		if (userId == MainSupport.userId)
			return MainSupport.playerNick;
		// Each friend entry holds both ids, so a match on either side gives that entry's username.
		// An unknown id gives an empty string.
		foreach (FriendInformation info in friends)
		{
			if (info.senderId == userId || info.receiverId == userId)
				return info.username;
		}
		return string.Empty;
	}

	public void ProfileSelf()
	{
		// The view switches at once; the profile card is shown only if the reply has no error.
		SetView(ViewState.PROFILE);
		MessageCreator._GetProfileInformation(delegate(string error, ProfileInformation info)
		{
			if (error == null)
				ProfileCard.Instance.Show(info);
		}, MainSupport.userId);
	}

	private void ChallengeReceived(FriendMatchData match)
	{
		Debug.Log("Challenge from " + GetPlayerName(match.senderId));
		// The static flag and the popup object are set together, and HideChallengePopup clears
		// both.
		ChallengePopup.Visible = true;
		helper.ChallengePopup.gameObject.SetActive(true);
		helper.ChallengePopup.Show(match);
	}

	private void ChallengeCancelled(int senderId)
	{
		// Any cancellation hides the popup; the sender id is not compared with the challenge being
		// shown.
		HideChallengePopup();
	}

	public void HideChallengePopup()
	{
		ChallengePopup.Visible = false;
		helper.ChallengePopup.gameObject.SetActive(false);
	}

	public void ReleaseFriendMatchHandler()
	{
		if (friendMatchHandler != null)
			friendMatchHandler.Release();
		friendMatchHandler = null;
	}
}

/// <summary>
/// Sends the challenge to the chosen friend once the match screen, which has asked the server
/// for the match, is entered.
/// </summary>
public class FriendMatchHandler
{
	/// <summary>
	/// Stays -1 until SetFriendToChallenge is called.
	/// </summary>
	private int friendToChallenge = -1;

	public void SetFriendToChallenge(int friendId)
	{
		// Releasing first keeps at most one subscription. Subscribing the same method twice would
		// send the challenge twice.
		Release();
		friendToChallenge = friendId;
		StateMachine.StateChanged += SendChallenge;
	}

	private void SendChallenge(State state)
	{
		// Other state changes are ignored, and the handler stays subscribed for them.
		if (state.state != STATES.MainGame)
			return;
		// Unsubscribing before the send means each SetFriendToChallenge sends at most one
		// challenge. The null callback ignores the reply.
		Release();
		MessageCreator._ChallengeFriend(null, friendToChallenge);
	}

	public void Release()
	{
		StateMachine.StateChanged -= SendChallenge;
	}
}
