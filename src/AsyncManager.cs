/*
 * Calls a bool callback with the result, and does nothing when the callback is null.
 */
using UnityEngine.Events;

public static class AsyncManager
{
	public static void RunBoolReturn(UnityAction<bool> OnEnd, bool result)
	{
		if (OnEnd != null) OnEnd(result);
	}
}
