/*
 * Maps each friends-overlay view state to its Transform. The pairs are kept as two parallel
 * serialized lists because Unity does not serialize a Dictionary, and the dictionary is rebuilt
 * from those lists on first access or after UpdateList.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListViewContainer : MonoBehaviour {
	
	private Dictionary<FriendsOverlay.ViewState, Transform> _pairs;
	
	[HideInInspector][SerializeField] private List<FriendsOverlay.ViewState> _states = new List<FriendsOverlay.ViewState>();
	[HideInInspector][SerializeField] private List<Transform> _views = new List<Transform>();

	public Dictionary<FriendsOverlay.ViewState, Transform> Pairs
	{
		get
		{
			if ( _pairs == null )
			{
				UpdatePairs();
			}
			return _pairs;
		}
	}
	
	public void SetViewsActive( bool active )
	{
		foreach( Transform view in _views )
		{
			view.gameObject.SetActive( active );
		}
	}
	
	public void UpdateList( FriendsOverlay.ViewState[] states, Transform[] views )
	{
		_states.Clear();
		_views.Clear();
		
		// Duplicate states keep their first view: states [A, B, A] with views [x, y, z] store A
		// with x and B with y. The views array must be at least as long as the states array.
		for ( int i = 0; i < states.Length; i++ )
		{
			if ( !_states.Contains( states[ i ] ) )
			{
				_states.Add( states[ i ] ); 
				_views.Add( views[ i ] );
			}
		}
		
		UpdatePairs();
	}
	
	private void UpdatePairs()
	{
		_pairs = new Dictionary<FriendsOverlay.ViewState, Transform>();
		for ( int i = 0; i < _states.Count; i++ )
		{
			if ( !_pairs.ContainsKey( _states[ i ] ) )
			{
				_pairs.Add( _states[ i ], _views[ i ] );
			}
		}
	}
	
	/// <summary>
	/// Scans the lists rather than Pairs; for an unknown state it logs an error and returns null.
	/// </summary>
	public Transform GetView( FriendsOverlay.ViewState state )
	{
		for ( int i = 0; i < _states.Count; i++ )
		{
			if ( _states[ i ] == state )
			{
				return _views[ i ];
			}
		}
		Debug.LogError( "Returned null friend view!!!" );
		return null;
	}
	
}
