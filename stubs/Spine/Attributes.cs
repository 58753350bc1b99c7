// Stand-in for Spine.Unity's inspector attributes [SpineAnimation] and [SpineEvent]: markers only.
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute { }
}
