/*
 * Lists the types whose enums, constants and static classes are converted. Asks for the current
 * customer test through a Func event.
 */
using System;
using Valbeza.TestFramework;


namespace Valbeza.FeLines
{
    public interface IFeLines
    {
        void ListConstantsAndEnums(string typeName);

        Type[] EnumsToConvert { get; }

        Type[] TypesWithConstantsToConvert { get; }

        Type[] StaticClassesToConvert { get; }

        event Func<ICustomerTest> RequestCurrentCustomerTestDelegate;

    }
}
