/*
 * Drives one player's faction emblem on the game bar, plus a spinning turn marker, from game and
 * tutorial events. Start creates the marker and subscribes to the game events, and the game-start
 * handler then reads the chosen player's hero faction to pick emblem frames, adding a second
 * emblem for three factions. Turn changes show the emblems as enabled or disabled and spin or stop
 * the marker. During a tutorial it also adds and removes particle effects on the emblems. The
 * game-start handler relies on Start having already fetched the first emblem sprite.
 */
using UnityEngine;
using System;
using GarbeRio.GameEngine;
using static GarbeRio.GameEngine.GameConstants;

public class BarFactionSymbol : MonoBehaviour {

	public enum LocalOrRemote {
		LOCAL,
		REMOTE
	}
	
	/// <summary>
	/// Chooses whether GetPlayer reads the game's local player or its opposing player.
	/// </summary>
	public LocalOrRemote localOrRemotePlayer;
	public GameObject turnIndicatorPrefab;
	public GameObject secondaryFactionPrefab;
	
	private PackedSprite indicator;
	private PackedSprite sprite;
	/// <summary>
	/// Stays null unless the hero's faction needs a second emblem, so every use goes through a null
	/// check.
	/// </summary>
	private PackedSprite sprite2;

	/// <summary>
	/// Frame indices within the emblem animations; they stay 0 until the game-start handler sets
	/// them.
	/// </summary>
	private int spriteFaction = 0;
	private int sprite2Faction = 0;
	
	/// <summary>
	/// Records that Start subscribed to the tutorial events, so OnDisable removes those handlers
	/// only when they were added, and only once.
	/// </summary>
	private bool isTutorial = false;
	
	public void Start() {
		Game.Instance.GameStarting += HandleGameStarting;
		Game.Instance.TurnChangedEvent += HandleTurnChangedEvent;
		sprite = gameObject.GetComponent<PackedSprite>();
		
		// The marker is parented to this emblem and sits 0.1 behind it on z, so it moves with the
		// emblem.
		indicator = (UnityEngine.Object.Instantiate(turnIndicatorPrefab) as GameObject).GetComponent<PackedSprite>();
		indicator.transform.parent = transform;
		indicator.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		indicator.GetComponent<UIButton3D>().SetValueChangedDelegate(IndicatorClicked);

		if(TutorialManager.GameStarted)
		{
			TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;
			isTutorial = true;
		}
	}
	
	private void HandleTurnChangedEvent(GarbeRio.GameEngine.Player.PLAYER_ID playerID) {
		Player player = GetPlayer();
		// Every turn change reaches both bars, so each bar compares the new player with its own
		// player to decide between the active and inactive look.
		if (playerID == player.PlayerID) {
			EnableSprite(sprite, spriteFaction);
			EnableSprite(sprite2, sprite2Faction);
			// The marker is shown and then spun by a linear, looping iTween rotation that keeps
			// going until iTween.Stop halts it on the next turn change away from this player.
			indicator.Hide(false);
			
			/* Rotate */
			iTween.RotateBy(this.indicator.gameObject, iTween.Hash(
                      "amount", new Vector3(0f,0f,-Mathf.PI*100f),
                      "time", 500.0f,
                      "looptype", iTween.LoopType.loop,
                      "easetype", iTween.EaseType.linear));
		} else {
			// Off-turn emblems keep their faction frame but switch to the disabled animation.
			DisableSprite(sprite, spriteFaction);
			DisableSprite(sprite2, sprite2Faction);
			indicator.Hide(true);
			
			/* Stop rotate */
			iTween.Stop(this.indicator.gameObject);
		}
	}
	
	private void IndicatorClicked(IUIObject uiObj) 
	{
	}

	/// <summary>
	/// Only the game-start handler is removed here; the turn-change handler is removed when the
	/// emblem is destroyed.
	/// </summary>
	public void OnDisable() 
	{
		if (Game.Instance != null)
			Game.Instance.GameStarting -= HandleGameStarting;
		
		if(isTutorial)
		{
			TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
			isTutorial = false;
		}
	}

	public void OnDestroy()
	{
		if (Game.Instance != null)
			Game.Instance.TurnChangedEvent -= HandleTurnChangedEvent;
	}
	
	private void HandleGameStarting() {
		Player player = GetPlayer();
		Faction faction = player.HeroCard.Faction;
		
		// These three factions show two emblems; the second one is made a sibling of the first,
		// which is why the tutorial handlers look for it under the parent.
		if (faction == Faction.PRIMAL || faction == Faction.DOMINION || faction == Faction.NETHER)
		{
			sprite2 = (UnityEngine.Object.Instantiate(secondaryFactionPrefab) as GameObject).GetComponent<PackedSprite>();
			sprite2.transform.parent = sprite.transform.parent;
			
			if(faction==Faction.PRIMAL)
			{
				spriteFaction = 1;
				sprite2Faction = 2;
			}
			else if(faction==Faction.DOMINION)
			{
				spriteFaction = 0;
				sprite2Faction = 3;
			}
			else if(faction==Faction.NETHER)
			{
				spriteFaction = 4;
				sprite2Faction = 5;
			}
			
			// Starting animation 0 at the faction's frame and pausing right away holds that frame
			// as a still image.
			sprite.PlayAnim(0,spriteFaction);
			sprite2.PlayAnim(0,sprite2Faction);

			// Shifts the first emblem up by 0.5 and puts the second 1 below it, so the pair is
			// centred on the old spot; the marker, a child of the first emblem, drops 1 to sit
			// with the lower emblem.
			sprite.transform.position = sprite.transform.position + new Vector3(0,.5f,0);
			sprite2.transform.position = sprite.transform.position - new Vector3(0,1f,0);
			
			indicator.transform.position = indicator.transform.position - new Vector3(0,1f,0);
			
			sprite.PauseAnim();
			sprite2.PauseAnim();
		}
		else
		{
			// Every other faction uses one emblem whose frame is derived from the faction's value.
			spriteFaction = GetFactionAnimationFrame(faction);
			sprite.PlayAnim(0,spriteFaction);
			sprite.PauseAnim();
		}
	}
	
	private void EnableSprite(PackedSprite sprite, int faction){
		if (sprite != null)
		{
			// The same frame index is used in the "enabled" and "disabled" animations, so both
			// must list the factions in the same order.
			sprite.PlayAnim("enabled",faction);
			sprite.PauseAnim();
		}
	}
	
	private void DisableSprite(PackedSprite sprite, int faction){
		if (sprite != null)
		{
			sprite.PlayAnim("disabled",faction);
			sprite.PauseAnim();
		}
	}
	
	private Player GetPlayer() {
		Player player;
		if (localOrRemotePlayer == LocalOrRemote.LOCAL) {
			player = Game.Instance.LocalPlayer;
		} else {
			player = Game.Instance.OpposingPlayer;
		}
		return player;
	}
	
	protected int GetFactionAnimationFrame(GarbeRio.GameEngine.GameConstants.Faction faction){
		// Maps a faction value to a frame: value 3 gives frame 2, and value 8 gives 7, which is
		// above 5 and so drops to 5.
		int factionFrame = (int)faction-1;
		
		if(factionFrame>5){
			factionFrame-=2; 
		}
		
		return factionFrame;
	}
	
	private void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		// Unity's overloaded equality treats a destroyed component as null, so this returns early
		// if a static tutorial event fires after the emblem is gone.
		if(this==null) return;
		if(particle == TutorialParticles.PARTICLE.HERO_LOYALTY)
		{
			if(this.transform==null || this.gameObject==null)
				return;
			// An existing particle child means the effect is already showing, so a repeated show
			// event adds no second copy.
			if(this.transform.FindChild("TutorialParticles(Clone)")!=null)
				return;
			GameObject particles = UnityEngine.Object.Instantiate(Resources.Load("Support/TutorialParticles")) as GameObject;
			TutorialParticles.SetupParticles(particles.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.HERO_LOYALTY);
			particles.transform.parent = this.transform;
			particles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			
			Transform sprite2Transform = null;
			// The second emblem is found by its clone name among the siblings, and gets its own
			// particles only if it exists.
			sprite2Transform = this.transform.parent.FindChild("Faction-secondary(Clone)");
			if(sprite2Transform!=null)
			{
				GameObject particles2 = UnityEngine.Object.Instantiate(Resources.Load("Support/TutorialParticles")) as GameObject;
				TutorialParticles.SetupParticles(particles2.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.HERO_LOYALTY);
				particles2.transform.parent = sprite2Transform;
				particles2.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			}
		}
	}
	
	private void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		if(this==null) return;
		if(particle == TutorialParticles.PARTICLE.HERO_LOYALTY)
		{
			if(this.transform==null || this.gameObject==null)
				return;
			Transform particle1 = null;
			// Both lookups rely on Unity's "(Clone)" naming of instantiated objects to find the
			// particles that the show handler added.
			particle1 = this.transform.FindChild("TutorialParticles(Clone)");
			if(particle1!=null && particle1.gameObject!=null)
			{
				particle1.GetComponentInChildren<ParticleSystem>().Stop();
				GameObject.Destroy(particle1.gameObject);
			}
			
			Transform sprite2Transform = null;
			sprite2Transform = this.transform.parent.FindChild("Faction-secondary(Clone)");
			if(sprite2Transform!=null)
			{
				Transform particle2 = null;
				particle2 = sprite2Transform.FindChild("TutorialParticles(Clone)");
				if(particle2!=null && particle2.gameObject!=null)
				{
					particle2.GetComponentInChildren<ParticleSystem>().Stop();
					GameObject.Destroy(particle2.gameObject);
				}
			}
		}
	}
}
