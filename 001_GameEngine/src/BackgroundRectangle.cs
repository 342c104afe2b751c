/*
 * Fades the PackedSprite's alpha back and forth while animateFade is set, reversing fadeSpeed at
 * each end.
 */
using UnityEngine;

public class BackgroundRectangle : MonoBehaviour
{
	public float	rotationSpeed;
	public bool		animateFade;
	public float 	fadeSpeed = 0.1f;
	
	public Vector3	rotationPoint = Vector2.zero;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (animateFade)
		{
			var fadeValue = transform.GetComponent<PackedSprite>().color.a;
			
			// The sign flips only once alpha has reached or passed a bound, so alpha can overshoot
			// by one frame's step.
			if (fadeValue <= 0 && fadeSpeed < 0)
				fadeSpeed *= -1;
			else if (fadeValue >= 1 && fadeSpeed > 0)
				fadeSpeed *= -1;
			
			transform.GetComponent<PackedSprite>().color.a += fadeSpeed * Time.deltaTime;
		}
	}
}
