using UnityEngine;

/// <summary>
/// Makes the round mesh of a card from a template. Nothing draws here, so the mesh is the
/// template's.
/// </summary>
public static class CircularMesh
{
	public static GameObject CreateFromGO(GameObject card, GameObject template)
	{
		return Object.Instantiate(template) as GameObject;
	}
}
