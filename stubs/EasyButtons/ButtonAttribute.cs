// Stand-in for EasyButtons' [Button]: marks a method the inspector shows as a button (the host's "button" command
// calls such methods).
using System;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
    }
}
