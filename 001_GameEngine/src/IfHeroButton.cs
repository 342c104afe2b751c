/*
 * Drives a hero button for either the local player or the opponent. When the game starts, it sets
 * the name label to that side's translated hero name in upper case and begins listening for UI
 * mode changes. The targeting animation plays only while the mode is HERO_SELECTION. In tutorials,
 * HERO_BUTTON particle events start and stop the same animation, but only on the local button.
 */
using UnityEngine;
using static GarbeRio.GameEngine.Player;
using GarbeRio.GameEngine;


public class IfHeroButton : MonoBehaviour {
	bool isTutorial=false;

	public enum LocalOrOpponent
	{
		LOCAL,
		OPPONENT
	}
	public LocalOrOpponent localOrOpponent;
	
	IfTargeting targeting;
	FontLoader heroName;
	
	
	void Start () {
		// Child objects are found by exact name, so a renamed child makes Start throw.
		targeting = gameObject.transform.FindChild("Hero targeting").GetComponent<IfTargeting>();
		heroName = gameObject.transform.FindChild("Hero name").GetComponent<FontLoader>();
		Game.Instance.GameStarting += HandleGameStarting;
		
		// isTutorial records that the tutorial handlers were added, so OnDisable removes only what
		// Start subscribed.
		if(TutorialManager.GameStarted)
		{
			TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;
			isTutorial=true;
		}
	}

	
	void OnDisable()
	{

		if (Game.Instance!= null)
		{
			Game.Instance.GameStarting -= HandleGameStarting;
		}
		MainGameUIController.UIModeChanged -= HandleUIModeChanged;

		if(isTutorial){
			TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
			isTutorial=false;
		}
	}
	
	void HandleGameStarting()
	{
		MainGameUIController.UIModeChanged += HandleUIModeChanged;
		if(localOrOpponent == LocalOrOpponent.LOCAL)
		{
			heroName.SetString(Translations.GetString(Game.Instance.LocalPlayer.HeroCard.NameKey).ToUpper());
		}
		else
		{
			heroName.SetString(Translations.GetString(Game.Instance.OpposingPlayer.HeroCard.NameKey).ToUpper());
		}
	}

	void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		// Stopping first resets the animation on every mode change, and it restarts only for
		// HERO_SELECTION.
		targeting.StopAnimation();
		if(newMode == MainGameUIController.UI_MODE.HERO_SELECTION)
			targeting.StartAnimation();
	}

	void ShowTutorialParticlesHandler (TutorialParticles.PARTICLE particle)
	{
		// Unity's overloaded equality makes this true once the object is destroyed, so static
		// tutorial events that still hold the handler return early.
		if(this == null)
			return;

		if(localOrOpponent != LocalOrOpponent.LOCAL)
			return;
		
		if(particle == TutorialParticles.PARTICLE.HERO_BUTTON)
		{
			targeting.StartAnimation();
		}
	}
	void HideTutorialParticlesHandler (TutorialParticles.PARTICLE particle)
	{
		if(this == null)
			return;
		
		if(localOrOpponent != LocalOrOpponent.LOCAL)
			return;
		
		if(particle == TutorialParticles.PARTICLE.HERO_BUTTON)
		{
			targeting.StopAnimation();
		}
	}
}
