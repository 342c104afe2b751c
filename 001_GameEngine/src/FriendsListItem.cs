/*
 * One row of the friends list. Set fills the row from a FriendInformation and enables or greys its
 * buttons by request status, online state and whether the current state allows battles. Every
 * button press goes through HandleButtonPress, which resets friend-match state and selects this
 * row on the overlay before dispatching. While enabled, the row follows StateMachine.StateChanged
 * to keep the challenge button current, and accepting or declining a pending request refreshes the
 * friend list once the server succeeds.
 */
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public class FriendsListItem : MonoBehaviour {
	
	[SerializeField] private ProfileButton _profileButton;
	[SerializeField] private SpriteText playerNameText;
	[SerializeField] private SpriteText statusText;
	[SerializeField] private GameObject pendingContainer;
	[SerializeField] private GameObject _buttonsContainer;
	[SerializeField] private UIButton _chatButton;
	[SerializeField] private UIButton _challengeButton;
	[SerializeField] private UIButton _removeButton;
	[SerializeField] private Transform divisor;
	[SerializeField] private UIButton _backgroundButton;
    [SerializeField] private NotificationIndicator _chatMessageIndicator;
    [SerializeField] private NotificationIndicator _newFriendIndicator;
	
	private bool expanded = false;
	private UIScrollList parentList;
	private FriendsOverlay _friendsOverlay;
	private FriendInformation friendInfo;
    private int _newMessages;
	
	public string playerName;
	public int playerId;
	
	/// <summary>
	/// The inspector colours start from the static defaults: a dim, translucent black for normal
	/// rows and a translucent white for lighted ones.
	/// </summary>
	[SerializeField] private Color _normalColor = _defaultColor;
	[SerializeField] private Color _lightedColor = _defaultLightedColor;
	private static readonly Color _defaultColor = new Color( 0, 0, 0, 0.275f);
	private static readonly Color _defaultLightedColor = new Color( 1, 1, 1, 0.7f);
	
	private Vector3 collapsedPos = new Vector3( 0, 0, -0.1f );
	private Vector3 expandedPos = new Vector3( 0, -3, -0.1f );
	
    /// <summary>
    /// Each assignment also pushes the count to the chat indicator, so setting 0 resets it.
    /// </summary>
    public int NewMessages
    {
        get { return _newMessages; }
        set 
		{ 
			_newMessages = value;
			_chatMessageIndicator.Show( _newMessages );
		}
    }
	
	public FriendInformation FriendInfo
	{
		get { return friendInfo; }
	}
	
	private void Start()
	{
		_friendsOverlay = FriendsOverlay.Instance;		
	}
	
	private void OnEnable()
	{
		// Removing the handler first means a second OnEnable cannot subscribe it twice; removing a
		// handler that is not attached is harmless in C#.
		OnDisable();
		StateMachine.StateChanged += HandleStateChanged;
	}
		
	private void OnDisable()
	{
	    StateMachine.StateChanged -= HandleStateChanged;
	}
	
	private void HandleStateChanged( State state )
	{
		// Only online friends follow the state; an offline friend's challenge button stays
		// disabled.
		if ( friendInfo.online && _challengeButton != null)
		{
			UpdateButton(_challengeButton, state._allowBattle);
		}
	}
	
	public void Set( FriendInformation info, bool lighted, UIScrollList parent )
	{
		// Handlers are removed here and added again at the end, so a row reused for another friend
		// keeps one handler per button.
		_chatButton.RemoveValueChangedDelegate(HandleButtonPress);
		_challengeButton.RemoveValueChangedDelegate(HandleButtonPress);
		_removeButton.RemoveValueChangedDelegate(HandleButtonPress);
		_profileButton.RemoveValueChangedDelegate(HandleButtonPress);
		
		gameObject.SetActive( true );
		parentList = parent;
		
		friendInfo = info;
		
		// Cleared first so a reused row does not keep a previous request's marker.
		_newFriendIndicator.Show( 0 );
		
		playerNameText.GetComponent<FontLoader>().SetString( info.username );
		playerName = info.username;
		
		// playerId is the other party: with user 7, a request from 7 to 12 gives 12, and one from
		// 12 to 7 gives 12.
		if ( info.receiverId != MainSupport.userId )
		{
			playerId = info.receiverId;
		}
		else
		{
			playerId = info.senderId;
		}
		

		string st = string.Empty;
		Color c = Color.white;
		
		// Ignored and Blocked leave the status text empty and white and leave the buttons as they
		// were.
		switch( info.status )
		{
		case FriendRequestStatus.Accepted:
			_buttonsContainer.SetActive( true );
			UpdateButtons( info.online );
			
			_profileButton.UpdateColors( info.online );
			
			if ( info.online )
			{
				st = "Online";
				c = Color.green;
			}
			else
			{
				st = "Offline";
				c = Color.gray;
			}
			
			pendingContainer.SetActive( false );
			
			UpdateChatButton( info.online );
			// Challenging needs both the current state's battle permission and the friend being
			// online.
			UpdateButton( _challengeButton, StateMachine.currentStateObject._allowBattle && info.online );
			break;
		case FriendRequestStatus.Pending:
			st = "Pending";
			c = Color.gray;
			
			// A request addressed to the current user shows accept and decline and marks the row
			// as a new friend.
			if ( info.receiverId == MainSupport.UserId )
			{
				pendingContainer.SetActive( true );
				_buttonsContainer.SetActive( false );
			    _newFriendIndicator.Show( 1 );
			}
			else
			{
				// A reused row may still show the accept and decline of an earlier request.
				pendingContainer.SetActive( false );
				_buttonsContainer.SetActive( true );
				UpdateButton( _chatButton, false );
				UpdateButton( _challengeButton, false );
			}
			_profileButton.UpdateColors( false );
			break;
		case FriendRequestStatus.Ignored:
			break;
		case FriendRequestStatus.Blocked:
			break;
		}
		
		statusText.Text = st;
		// The caller's lighted flag picks the background colour.
		_backgroundButton.SetColor( !lighted ? _normalColor : _lightedColor );
		statusText.SetColor( c );
		
		_chatButton.AddValueChangedDelegate(HandleButtonPress);
		_challengeButton.AddValueChangedDelegate(HandleButtonPress);
		_removeButton.AddValueChangedDelegate(HandleButtonPress);
		_profileButton.AddValueChangedDelegate(HandleButtonPress);
	}
	
	private void HandleButtonPress( IUIObject obj )
	{	
		GlobalUIController.playSoundEffect();
		// Every press starts from a reset FriendMatch and a released match handler, whichever
		// button was hit.
		FriendMatch.Reset();
		FriendsOverlay.Instance.ReleaseFriendMatchHandler();
		
		// Selection is set before dispatching, so the parameterless overlay calls below run with
		// this row selected.
		_friendsOverlay.SelectedItem = this;
		
		if (obj == _chatButton){
			_friendsOverlay.Chat();
		}else if (obj == _challengeButton){
			Challenge();
		}else if (obj == _removeButton){
			_friendsOverlay.RemoveFriend();
		}else if (obj == _profileButton.UIButton){
			Profile();
		}
	}
	
	/// <summary>
	/// When online, every button in the container is enabled; when offline, every button except
	/// remove is greyed, and remove keeps its current state.
	/// </summary>
	private void UpdateButtons( bool online )
	{
		foreach( UIButton button in _buttonsContainer.GetComponentsInChildren<UIButton>() )
		{
			if ( button != _removeButton || online )
			{
				UpdateButton(button, online);
			}
		}
	}
	
	private void UpdateButton( UIButton button, bool enabled )
	{
		button.controlIsEnabled = enabled;
		// The first PackedSprite, inactive children included, is tinted grey when disabled and
		// white when enabled.
		button.GetComponentsInChildren<PackedSprite>(true)[0].SetColor( !enabled ? Color.gray : Color.white );
	}
	
	public void UpdateChatButton( bool enabled )
	{
		if ( _chatButton.GetComponentsInChildren<PackedSprite>(true) != null ) 
		{
			UpdateButton( _chatButton, enabled );
		}
	}
	
	private void Chat()
	{
		
	}
	
	private void Profile(){
		LoaderIcon.Get().SetFeedbackText( Translations.GetString(1050), false);
		MessageCreator._GetProfileInformation( ShowProfile, playerId );
	}
	
	private void ShowProfile( string error, ProfileInformation info ){
		if( string.IsNullOrEmpty( error ) ){
			LoaderIcon.Get().Hide( string.Empty, 0 );
			ProfileCard.Instance.Show( info );
		} else {
			LoaderIcon.Get().Hide( Translations.GetString(1722), 2f );	
		}
	}
	
	/// <summary>
	/// Unlike accepting a challenge, this starts a new match: joining is false and the join code is
	/// -1. The friend's id goes to the overlay's match handler before deck selection opens.
	/// </summary>
	private void Challenge()
	{
		FriendMatch.friendlyMatchStarted = true;
		FriendMatch.joining = false;
		FriendMatch.joinCode = -1;
		_friendsOverlay.FriendMatchHandler.SetFriendToChallenge( playerId );
		DeckSelection.Show( null, Translations.GetString( 1148 ) );
	}
	
	private void RemoveFriend()
	{
		_friendsOverlay.RemoveFriend();
	}
	
	private void PendingAccept()
	{
		GlobalUIController.playSoundEffect();
		// Sends both ids of the request with the new status; notifications are updated right away,
		// without waiting for the reply.
		MessageCreator._ConfirmFriendRequests( PendingReply, friendInfo.senderId, friendInfo.receiverId, FriendRequestStatus.Accepted );
        _friendsOverlay.UpdateNotifications();
	}
	
	private void PendingDecline()
	{
		GlobalUIController.playSoundEffect();
		MessageCreator._ConfirmFriendRequests( PendingReply, friendInfo.senderId, friendInfo.receiverId, FriendRequestStatus.Ignored );
        _friendsOverlay.UpdateNotifications();
	}
	
	private void PendingReply( string error )
	{
		// A failure is only logged; a success reloads the friends list.
		Debug.Log( "PendingFriendReply: " + ( !string.IsNullOrEmpty( error ) ? error : "Success" ) );
		if( string.IsNullOrEmpty( error ) )
		{
			_friendsOverlay.UpdateFriends();
		}
	}

}
