using System;
using System.Collections.Generic;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// A test script's run as the runner records it: steps of actions, assertions and exceptions,
    /// attributes, timing and status. The script reaches it as current_test.
    /// </summary>
    public interface ICustomerTest
    {
        string FileName { get; set; }
        string Alias { get; set; }
        string Description { get; }
        Status Status { get; set; }
        bool TestPassed { get; }
        bool AbortIfInjured { get; set; }
        TimeSpan Duration { get; }
        IDictionary<string, string> Attributes { get; }
        IList<Step> Steps { get; }

        /// <summary>A script's assert: the result and the script line; the runner finds the values.</summary>
        event Action<bool, int> AssertionEvent;
        /// <summary>An assertion whose text and values are known: result, text, actual, expected, line.</summary>
        event Action<bool, string, string, string, int> ParsedAssertionEvent;
        event Func<string> RequestImageDelegate;
        event Action<string> TestFailed;
        event Action<string> ExitTestEvent;
        event Action<string, bool> DisplayMessageEvent;

        void StartTimer();
        void StopTimer();
        void AddCall(Action action);
        void AddDisplayText(string text);
        void SetCurrentStepToFailed();
        void ConvertCurrentActionToException(Exception exception);
        void ConvertCurrentActionToAssertion(string assertion, string expected, string actual, string message, bool passed);
        void AbortTest(string message);
    }
}
