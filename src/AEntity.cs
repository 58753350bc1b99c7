/*
 * Base for pooled MonoBehaviour entities: each entity remembers the pool manager that owns it,
 * hands itself back to that manager when destroyed, and toggles its GameObject active on the
 * pool's create and destroy callbacks. GetDefaultManager builds an EntityManager around a
 * template.
 */
using UnityEngine;

internal abstract class AEntity<T> : MonoBehaviour, IReuseableObject<T> where T : AEntity<T>
{
	private AReuseableObjectManager<T> entityManager;

	public abstract void Init();

	public abstract T GetObject();

	public virtual void DestroyObject()
	{
		// SetManager must have been called before this, or entityManager is still null here.
		entityManager.Destory(GetObject());
	}

	public virtual void OnDestroyed()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnCreated()
	{
		gameObject.SetActive(true);
	}

	public void SetManager(AReuseableObjectManager<T> manager)
	{
		entityManager = manager;
	}

	public AReuseableObjectManager<T> GetManager()
	{
		return entityManager;
	}

	public virtual AReuseableObjectManager<T> GetDefaultManager(T template)
	{
		return new EntityManager<T>(template);
	}
}
internal abstract class AEntity : AEntity<AEntity>
{
	public override AEntity GetObject()
	{
		return this;
	}
}
internal class EntityManager : EntityManager<AEntity>
{
	internal EntityManager(AEntity<AEntity> entity) : base(entity)
	{
	}
}
