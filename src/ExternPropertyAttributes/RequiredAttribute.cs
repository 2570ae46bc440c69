using System;

namespace ExternPropertyAttributes
{
    /// <summary>
    /// Inspector marker: the field must be assigned.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : Attribute
    {
    }
}
