/*
 * Spins the attached PackedSprite about its z axis from a coroutine that starts on each enable,
 * and reapplies the public color whenever the sprite's color differs from it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Rotates the highlight sprite continuously and keeps its color
/// </summary>
public class HighlightButton : MonoBehaviour
{
    private PackedSprite image;
    public float timeToRotateFullCircle = 1.0f;
    public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private bool visible = true;

    private void Awake()
    {
        image = GetComponent<PackedSprite>();
    }

    private void OnEnable()
    {
        StartCoroutine(AnimUpdate());
    }

    private IEnumerator AnimUpdate()
    {
        while (visible)
        {
            if (image.Color != color)
            {
                image.SetColor(color);
            }

            // The turn rate is 360 / timeToRotateFullCircle degrees per second, scaled by frame
            // time: 1 second and a 0.02 s frame give 18 degrees.
            float rotationAmount = 360.0f / timeToRotateFullCircle * Time.deltaTime;
            gameObject.transform.Rotate(0f, 0f, -rotationAmount);

            yield return null;
        }
    }
}
