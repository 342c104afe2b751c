using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// A node of the board on the match screen, named after its column and row; pressing it selects
/// the node.
/// </summary>
public class IfNode : MonoBehaviour
{
	public Node node;

	public void SetNode(Node node)
	{
		this.node = node;
		int x, y;
		Game.Instance.Grid.GetIndexFromReference(node, out x, out y);
		gameObject.name = "Node" + x + "," + y;
	}

	/// <summary>
	/// The player presses the node.
	/// </summary>
	public void Press()
	{
		MainGameUIController.Instance.SelectNode(node);
	}
}
