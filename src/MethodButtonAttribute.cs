using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Marks an inspector field that stands for a button: pressing it calls the component's method
    /// of that name.
    /// </summary>
    public class MethodButtonAttribute : PropertyAttribute
    {
        public readonly string MethodName;

        public MethodButtonAttribute(string methodName)
        {
            MethodName = methodName;
        }
    }
}
