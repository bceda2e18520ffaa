/*
 * Gives one shared WaitForSeconds for each distinct duration: two Get(0.5f) calls return the same
 * object, which is created on the first call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Yielders
{
	private static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

	public static WaitForSeconds Get(float _seconds)
	{
		WaitForSeconds wait;
		if (!waits.TryGetValue(_seconds, out wait))
		{
			wait = new WaitForSeconds(_seconds);
			waits.Add(_seconds, wait);
		}
		return wait;
	}
}
