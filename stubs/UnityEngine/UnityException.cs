// Stand-in for UnityEngine.UnityException: the engine's own exception type.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
    }
}
