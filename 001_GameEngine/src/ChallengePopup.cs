/*
 * Shows an incoming friend-match challenge and answers it. Show copies the sender's id, level,
 * rank and game code into fields. Accepting turns those into FriendMatch join settings and opens
 * deck selection. Cancelling hides the popup and sends a cancel message for the stored friend id.
 */
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public class ChallengePopup : MonoBehaviour {
	
	public static bool Visible { get; set; }
	
	[SerializeField] private SpriteText _challengerName;
	[SerializeField] private UIButton _acceptButton;
	[SerializeField] private UIButton _cancelButton;
	[SerializeField] private SpriteText _levelText;
	[SerializeField] private SpriteText _rankText;
	[SerializeField] private ProfileButton _profileButton;

	private int _friendId = 0;
	private int _joinCode = -1;

	private void Awake() {
		_acceptButton.AddValueChangedDelegate(Confirm);
		_cancelButton.AddValueChangedDelegate(Hide);
		_profileButton.AddValueChangedDelegate(Profile);
	}

	/// <summary>
	/// Runs on every enable, so the popup is moved back to the main camera's position each time it
	/// appears.
	/// </summary>
	private void OnEnable() {
		Vector3 camarapos = Camera.main.transform.position;
		camarapos.z = -35; // Popups near camera
		transform.position = camarapos;
	}
	
	public void Show(FriendMatchData data) {
		_challengerName.Text = FriendsOverlay.Instance.GetPlayerName(data.senderId);
		_friendId = data.senderId;
		_levelText.Text = string.Format("{0} {1}", Translations.GetString(1143), data.senderLevel);
		_rankText.Text = string.Format("{0} {1}", Translations.GetString(1146), data.senderRank);
		_joinCode = data.gameCode;
		// If the current state forbids battles, the challenge is declined at once, and of the
		// values set above only the friend id is used, for the cancel.
		if(!StateMachine.currentStateObject._allowBattle){
			CancelChallenge();
		}
	}
	
	private void Hide(IUIObject obj)
	{
		GlobalUIController.playSoundEffect();
		CancelChallenge();
	}
	
	private void CancelChallenge(){
		FriendsOverlay.Instance.HideChallengePopup();
		MessageCreator._CancelFriendGame( doNothing, _friendId );
	}
	
	/// <summary>
	/// Callback for the cancel request; its reply is ignored.
	/// </summary>
	private void doNothing(string message){
		
	}
	
	private void Confirm(IUIObject obj)
	{
		GlobalUIController.playSoundEffect();
		FriendMatch.friendlyMatchStarted = true;
		// The join code is -1 until Show stores the sender's game code.
		FriendMatch.joinCode = _joinCode;
		FriendMatch.joining = true;
		DeckSelection.Show( null, Translations.GetString(1148));
	}
	
	private void Profile(IUIObject obj)
	{
		LoaderIcon.Get().SetFeedbackText( Translations.GetString(1050), false);
		MessageCreator._GetProfileInformation( ShowProfile, _friendId );
	}
	
	/// <summary>
	/// A null or empty error means success: the loader is hidden and the profile card shown;
	/// otherwise the loader is hidden with a translated message and 2f, and no card appears.
	/// </summary>
	private void ShowProfile( string error, ProfileInformation info ){
		if( string.IsNullOrEmpty( error ) ){
			LoaderIcon.Get().Hide( string.Empty, 0 );
			ProfileCard.Instance.Show( info );
		} else {
			LoaderIcon.Get().Hide( Translations.GetString(1722), 2f );	
		}
	}
	
}
