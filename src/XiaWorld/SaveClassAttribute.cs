using System;

namespace XiaWorld
{
    /// <summary>
    /// Marks the base class of a family saved through its base type: XiaWorld.JsonConver's
    /// ClassConverter then writes each object's concrete class and creates it again on load.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SaveClassAttribute : Attribute
    {
    }
}
