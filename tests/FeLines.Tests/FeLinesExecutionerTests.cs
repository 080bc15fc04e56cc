/*
 * Checks that InitializeScriptScope starts each test with a fresh timeout count, and that the
 * types passed to DefineConstants can be reached from script code evaluated by ProcessCode. Both
 * executioners are built with null for both constructor arguments, so only scope setup and code
 * evaluation are exercised.
 */
using System.Reflection;
using Valbeza.FeLines;
using Valbeza.SpiritAutomation;
using Valbeza.TestFramework;
using Xunit;

public class FeLinesExecutionerTests
{
    [Fact]
    public void EachTestCountsItsOwnTimeouts()
    {
        // Mono's dispatcher cannot wait with a timeout, so the last test's timeouts are set as counted.
        var executioner = new FeLinesExecutioner(null, null);
        // Reflection sets the private _timeouts counter to MaxTimeouts, as if the previous test
        // had used them all.
        typeof(FeLinesExecutioner).GetField("_timeouts", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(executioner, FeLinesExecutioner.MaxTimeouts);

        executioner.InitializeScriptScope();

        // After the new scope starts, the abort flag is clear, so the count has begun again.
        Assert.False(executioner.AbortedOnTimeoutsCount);
    }

    [Fact]
    public void ListedNamesAreInEachTestsScope()
    {
        var executioner = new FeLinesExecutioner(null, null);
        executioner.DefineConstants(new[] { typeof(Status), typeof(RegionType) }, new[] { typeof(ProgIds) });

        executioner.InitializeScriptScope();

        Assert.Equal(Status.Failed, executioner.ProcessCode("Status::Failed"));
        Assert.Equal(RegionType.Plot, executioner.ProcessCode("RegionType::Plot"));
        // Enum members are reached as Type::Member, and the class passed in the second array
        // appears in scripts as ProgIdsConstants.
        Assert.Equal(ProgIds.Application, executioner.ProcessCode("ProgIdsConstants::Application"));
    }
}
