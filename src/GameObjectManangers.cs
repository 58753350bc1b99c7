/*
 * Lazily created singleton holding a public map from GameObjects to GameObjectManager pools; the
 * private constructor makes Instance the only way to reach it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GameObjectManangers
{
	public Dictionary<GameObject, GameObjectManager> inUse = new Dictionary<GameObject, GameObjectManager>();

	private static GameObjectManangers _instance;

	public static GameObjectManangers Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObjectManangers();
			}
			return _instance;
		}
	}

	private GameObjectManangers()
	{
	}
}
