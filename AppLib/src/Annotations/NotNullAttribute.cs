using System;

namespace AppLib.Annotations
{
    /// <summary>
    /// Marks a parameter, field or result that must not be null; it documents the contract and
    /// checks nothing itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
