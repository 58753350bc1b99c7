/*
 * Pool for plain GameObjects cloned from one template. New instances come from Instantiate, and
 * pooled objects are activated when handed out and deactivated when returned. The Creat overloads
 * add parenting and then world positioning on top of the base Creat.
 */
using System;
using UnityEngine;

internal class GameObjectManager : AObjectManager<GameObject>
{
	public static int indexManager;

	protected GameObject template;

	public GameObjectManager(GameObject template)
	{
		this.template = template;
	}

	internal GameObject Creat(Transform parent)
	{
		GameObject result = Creat();
		result.transform.SetParent(parent);
		return result;
	}

	internal GameObject Creat(Transform parent, Vector3 position)
	{
		GameObject result = Creat(parent);
		result.transform.position = position;
		return result;
	}

	protected override GameObject CreatNew()
	{
		return UnityEngine.Object.Instantiate(template);
	}

	protected override void OnCreatObject(GameObject obj)
	{
		obj.SetActive(true);
	}

	protected override void OnDestoryObject(GameObject obj)
	{
		obj.SetActive(false);
	}

	public override void DestoryAll()
	{
		while (inUse.Count > 0)
		{
			Destory(inUse[0]);
		}
	}
}
