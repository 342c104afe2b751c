using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// A node of the board on the match screen; pressing it selects the node.
/// </summary>
public class IfNode : MonoBehaviour
{
	public Node node;

	public void SetNode(Node node)
	{
		this.node = node;
	}

	/// <summary>
	/// The player presses the node.
	/// </summary>
	public void Press()
	{
		MainGameUIController.Instance.SelectNode(node);
	}
}
