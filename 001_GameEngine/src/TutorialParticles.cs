using UnityEngine;

/// <summary>
/// The particles that point the player at a part of the screen in the tutorial.
/// </summary>
public class TutorialParticles : MonoBehaviour
{
	public enum PARTICLE
	{
		END_TURN,
		HERO_BUTTON,
		HERO_LOYALTY
	}

	public static void SetupParticles(ParticleSystem particles, PARTICLE particle)
	{
		particles.Play();
	}
}
