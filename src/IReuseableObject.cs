/// <summary>
/// An object that a pool (AReuseableObjectManager) hands out and takes back instead of creating
/// and destroying it.
/// </summary>
internal interface IReuseableObject<T> where T : IReuseableObject<T>
{
    /// <summary>
    /// The pool to use the first time this object serves as a template.
    /// </summary>
    AReuseableObjectManager<T> GetDefaultManager(T template);

    /// <summary>
    /// Called as the pool hands the object out.
    /// </summary>
    void OnCreated();

    /// <summary>
    /// Called as the pool takes the object back.
    /// </summary>
    void OnDestroyed();

    /// <summary>
    /// Gives the object back to its pool.
    /// </summary>
    void DestroyObject();
}

/// <summary>
/// A pooled object of no particular type, for the pools that hold several kinds
/// (AReuseableObjectManager).
/// </summary>
internal interface IReuseableObject : IReuseableObject<IReuseableObject>
{
}
