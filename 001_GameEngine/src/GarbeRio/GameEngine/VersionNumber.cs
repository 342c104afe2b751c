/*
 * Holds the internal and displayed version strings as static fields.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class VersionNumber
	{        
		public static string VERSION_NUMBER =			"4.2.1";
		public static string	VISIBLE_VERSION_NUMBER =	"4.2.1";
	}      

}
