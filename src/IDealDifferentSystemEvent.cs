using System.Collections.Generic;

/// <summary>
/// Handles a named event in the way of the platform the game runs on (DifferentSystemBase).
/// </summary>
/// <typeparam name="T">Type of the event's parameters.</typeparam>
/// <typeparam name="S">Type of the result.</typeparam>
public interface IDealDifferentSystemEvent<T, S>
{
    S OnEventHappen(string EventName, List<T> parms = null);
}
