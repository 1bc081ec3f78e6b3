using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// One WaitForSeconds per duration, reused instead of allocating a new one per yield.
	/// </summary>
	public static class YieldInstructionCache
	{
		private static Dictionary<float, WaitForSeconds> _waitDic = new Dictionary<float, WaitForSeconds>();

		public static WaitForSeconds WaitForSeconds(float seconds)
		{
			WaitForSeconds wait;
			if (_waitDic.TryGetValue(seconds, out wait) == false)
			{
				wait = new WaitForSeconds(seconds);
				_waitDic[seconds] = wait;
			}
			return wait;
		}
	}
}
