/*
 * Pooling for objects that manage their own lifecycle. AReuseableObjectManager forwards pool
 * callbacks to the object itself. ReuseableObjectManagers keeps one manager per template, built on
 * demand by the template's GetDefaultManager, and CleanAll empties every pool.
 */
using System.Collections.Generic;

internal abstract class AReuseableObjectManager<T> : AObjectManager<T> where T : IReuseableObject<T>
{
	public override void DestoryAll()
	{
		while (inUse.Count > 0)
		{
			// DestroyObject goes through the object's own manager, which has to remove it from
			// inUse for this loop to end.
			inUse[0].DestroyObject();
		}
	}

	protected override void OnCreatObject(T obj)
	{
		obj.OnCreated();
	}

	protected override void OnDestoryObject(T obj)
	{
		obj.OnDestroyed();
	}
}
internal class ReuseableObjectManagers<T> where T : IReuseableObject<T>
{
	private static ReuseableObjectManagers<T> instance;

	/// <summary>
	/// The instance is a static of a generic class, so each T gets its own separate template
	/// registry.
	/// </summary>
	private Dictionary<T, AReuseableObjectManager<T>> managers = new Dictionary<T, AReuseableObjectManager<T>>();

	internal static ReuseableObjectManagers<T> Instance
	{
		get
		{
			if (ReuseableObjectManagers<T>.instance == null)
			{
				ReuseableObjectManagers<T>.instance = new ReuseableObjectManagers<T>();
			}
			return ReuseableObjectManagers<T>.instance;
		}
	}

	protected AReuseableObjectManager<T> GetManager(T template)
	{
		if (!managers.ContainsKey(template))
		{
			managers.Add(template, template.GetDefaultManager(template));
		}
		return managers[template];
	}

	public T Creat(T template)
	{
		return GetManager(template).Creat();
	}

	public void CleanAll()
	{
		foreach (T item in managers.Keys)
		{
			managers[item].DestoryAll();
		}
	}
}
internal abstract class AReuseableObjectManager : AReuseableObjectManager<IReuseableObject>
{
}
