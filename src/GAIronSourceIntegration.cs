/*
 * Offers a static impression-listener hook that takes a callback but does no work.
 */
using UnityEngine;
using System;

public class GAIronSourceIntegration
{
	public static void ListenForImpressions (Action<string> callback)
	{
	}
}
