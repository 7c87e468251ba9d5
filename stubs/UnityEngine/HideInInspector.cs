// Stand-in for Unity's UnityEngine.HideInInspector: marks a field the editor does not show; no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
