using UnityEngine;

/// <summary>
/// Pool of copies of one entity template; each new copy is told this pool as its manager, then
/// Init runs on it.
/// </summary>
internal class EntityManager<T> : AReuseableObjectManager<T> where T : AEntity<T>
{
    private readonly AEntity<T> template;

    internal EntityManager(AEntity<T> template)
    {
        this.template = template;
    }

    /// <summary>
    /// Hands out an entity placed under parent.
    /// </summary>
    internal T Creat(Transform parent)
    {
        T entity = Creat();
        entity.transform.SetParent(parent);
        return entity;
    }

    protected override T CreatNew()
    {
        T entity = Object.Instantiate(template).GetObject();
        entity.SetManager(this);
        entity.Init();
        return entity;
    }
}
