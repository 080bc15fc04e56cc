using System;

namespace Valbeza.SpiritAutomation
{
    /// <summary>Marks the members of an automation object (IPrimeApi) that FeLines.GetSerializableMembers hands out.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = true)]
    public class SerializableMemberAttribute : Attribute
    {
    }

    /// <summary>A method that stays callable from scripts but that FeLines.ListCommands leaves out.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class IgnoreWhenListingAttribute : Attribute
    {
    }

    /// <summary>An automation object that FeLines hands to the scripts.</summary>
    public interface IPrimeApi
    {
    }
}
