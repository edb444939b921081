using TapjoyUnity;
using UnityEngine;

namespace TapjoyUnity
{
	/// Simple sample code for callbacks to show how people can do stuff.
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
	{
		public override string GetFyberUserId()
		{
			return string.Empty;
		}
	}
}
