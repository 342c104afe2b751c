/*
 * Fills one chat row with the sender's name and the message text and lines it up by author. A
 * message whose sender is not the logged-in user is anchored left; the user's own messages are
 * anchored right.
 */
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public class ChatListItem : MonoBehaviour {

	[SerializeField] private SpriteText _sender;
	[SerializeField] private SpriteText _message;
	
	public void Init( string name, ChatMessageData messageData )
	{
		bool alignLeft = ( messageData.senderId != MainSupport.userId );
		SetMessage( name, messageData.message, alignLeft );
		
		AlignSpriteText( _sender, alignLeft );
		AlignSpriteText( _message, alignLeft );
	}
	
	private void AlignSpriteText( SpriteText text, bool alignLeft )
	{
		text.anchor = alignLeft ? SpriteText.Anchor_Pos.Upper_Left : SpriteText.Anchor_Pos.Upper_Right;
		text.alignment = alignLeft ? SpriteText.Alignment_Type.Left : SpriteText.Alignment_Type.Right;
		
		if ( !alignLeft )
		{
			// Right-aligned rows mirror the prefab's x offset, so 4 becomes -4, and z is set to
			// -0.1.
			text.transform.localPosition = new Vector3( -text.transform.localPosition.x, text.transform.localPosition.y, -0.1f);
		}
	}
	
	private void SetMessage( string sender, string message, bool alignLeft )
	{
		_sender.Text = sender;
		_message.Text = message;
	}
}
