using System.Collections.Generic;

/// <summary>
/// A pool: Creat hands out a free object, or a new one when none is free, and Destory takes it
/// back. inUse holds the objects handed out, in the order they were.
/// </summary>
internal abstract class AObjectManager<T>
{
    public readonly List<T> inUse = new List<T>();

    private readonly Stack<T> free = new Stack<T>();

    public T Creat()
    {
        T obj = free.Count > 0 ? free.Pop() : CreatNew();
        inUse.Add(obj);
        OnCreatObject(obj);
        return obj;
    }

    /// <summary>
    /// Takes back an object handed out by this pool.
    /// </summary>
    public void Destory(T obj)
    {
        inUse.Remove(obj);
        free.Push(obj);
        OnDestoryObject(obj);
    }

    /// <summary>
    /// Takes back every object handed out.
    /// </summary>
    public abstract void DestoryAll();

    protected abstract T CreatNew();

    protected abstract void OnCreatObject(T obj);

    protected abstract void OnDestoryObject(T obj);
}
