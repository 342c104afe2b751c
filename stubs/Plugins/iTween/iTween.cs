// iTween stand-in: each tween ends at once, sets its end value and sends its oncomplete message
// (a looping tween never completes).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuart,
		easeOutSine,
		easeInOutSine,
		attack
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 position = (Vector3)args["position"];
		if (args.ContainsKey("islocal") && (bool)args["islocal"])
			target.transform.localPosition = position;
		else
			target.transform.position = position;
		Complete(target, args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		// Adds to the local position, ignoring rotation, unlike iTween, which by default moves
		// along the object's own axes.
		target.transform.localPosition += (Vector3)args["amount"];
		Complete(target, args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Vector3 amount = new Vector3(Component(args, "x"), Component(args, "y"), Component(args, "z"));
		target.transform.Rotate(amount * 360f);
		Complete(target, args);
	}

	/// <summary>
	/// A shake ends where it started.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Complete(target, Hash("time", time));
	}

	/// <summary>
	/// Does nothing, unlike iTween, which removes the target's running tweens.
	/// </summary>
	public static void Stop(GameObject target)
	{
	}

	private static float Component(Hashtable args, string key)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0f;
	}

	private static void Complete(GameObject target, Hashtable args)
	{
		if (args.ContainsKey("looptype") && (LoopType)args["looptype"] != LoopType.none)
			return;
		if (!args.ContainsKey("oncomplete"))
			return;
		GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}
