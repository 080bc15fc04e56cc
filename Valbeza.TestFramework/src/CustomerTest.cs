using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// The record of one test script's run. The script drives it through felines.rb (assert,
    /// DescribeTest, DescribeStep, exit_test...); the runner adds the statements and turns them into
    /// assertions or exceptions as they come back.
    /// </summary>
    public class CustomerTest : ICustomerTest
    {
        /// <summary>Attribute set to "true" once the test is aborted.</summary>
        public const string AbortedString = "aborted";
        /// <summary>
        /// {0} is replaced by the abort message.
        /// </summary>
        public const string AbortMessageFormat = "Test aborted: {0}";

        private readonly Stopwatch _timer = new Stopwatch();
        private Action _currentAction;

        public CustomerTest()
        {
            Attributes = new Dictionary<string, string>();
            Steps = new List<Step>();
        }

        public string FileName { get; set; }
        public string Alias { get; set; }
        public string Description { get; private set; }
        public Status Status { get; set; }
        public bool AbortIfInjured { get; set; }
        public IDictionary<string, string> Attributes { get; private set; }
        public IList<Step> Steps { get; private set; }

        public bool TestPassed
        {
            // With no steps, All is true, so the status alone decides.
            get { return (Status == Status.Passed || Status == Status.NoExpected) && Steps.All(s => s.Passed); }
        }

        public TimeSpan Duration
        {
            get { return _timer.Elapsed; }
        }

        public event Action<bool, int> AssertionEvent;
        public event Action<bool, string, string, string, int> ParsedAssertionEvent;
        public event Func<string> RequestImageDelegate;
        public event Action<string> TestFailed;
        public event Action<string> ExitTestEvent;
        public event Action<string, bool> DisplayMessageEvent;

        private Step CurrentStep
        {
            get
            {
                // Reading CurrentStep can add a step. An unnamed step is made on first use, so
                // calls and text before any DescribeStep still have somewhere to go.
                if (Steps.Count == 0)
                {
                    Steps.Add(new Step(string.Empty));
                }
                return Steps[Steps.Count - 1];
            }
        }

        public void DescribeTest(string description)
        {
            Description = description;
        }

        public void DescribeStep(string description)
        {
            Steps.Add(new Step(description));
            // Clearing the current action makes the next assertion or exception in the new step
            // create its own action. Without this, it would convert one left over from the
            // previous step.
            _currentAction = null;
        }

        public void SetAttribute(string name, string value)
        {
            Attributes[name] = value;
        }

        public void StartTimer()
        {
            // Start after Stop resumes the stopwatch, so Duration adds up every started span.
            _timer.Start();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }

        public void AddCall(Action action)
        {
            CurrentStep.Actions.Add(action);
            // The latest call becomes the action that the next assertion or exception converts.
            _currentAction = action;
        }

        public void AddDisplayText(string text)
        {
            CurrentStep.DisplayText.Add(text);
        }

        /// <summary>The script's assert: the runner's handler records it on the current action.</summary>
        public void Assert(bool equality, int lineNumber)
        {
            // With no handler attached, the assert is dropped rather than recorded.
            if (AssertionEvent != null) AssertionEvent(equality, lineNumber);
        }

        public void ParsedAssert(bool equality, string assertion, string actual, string expected, int lineNumber)
        {
            if (ParsedAssertionEvent != null) ParsedAssertionEvent(equality, assertion, actual, expected, lineNumber);
        }

        public void DisplayMessage(string message, bool isError)
        {
            if (DisplayMessageEvent != null) DisplayMessageEvent(message, isError);
        }

        public void ExitTest(string message)
        {
            if (ExitTestEvent != null) ExitTestEvent(message);
        }

        public void SetCurrentStepToFailed()
        {
            var step = CurrentStep;
            step.Passed = false;
            // An aborted test stays Aborted, so a later failure never turns it into Failed.
            if (Status != Status.Aborted) Status = Status.Failed;
            // Only the first failure in a step requests an image. Later failures keep that image.
            if (step.Image == null && RequestImageDelegate != null)
            {
                step.Image = RequestImageDelegate();
            }
        }

        public void ConvertCurrentActionToAssertion(string assertion, string expected, string actual, string message, bool passed)
        {
            // With no current action, a new one is made from the assertion text, so an assertion
            // that follows no call is still recorded.
            var action = CurrentAction(assertion);
            action.Kind = ActionKind.Assertion;
            action.Expected = expected;
            action.Actual = actual;
            action.Message = message;
            action.Passed = passed;
            if (!passed) SetCurrentStepToFailed();
        }

        /// <summary>An injured test (one whose statement threw) is aborted when AbortIfInjured is set.</summary>
        public void ConvertCurrentActionToException(Exception exception)
        {
            var action = CurrentAction(string.Empty);
            action.Kind = ActionKind.Exception;
            action.Message = exception.Message;
            action.Passed = false;
            SetCurrentStepToFailed();
            // The status check keeps a second exception from adding the abort text and raising
            // TestFailed again.
            if (AbortIfInjured && Status != Status.Aborted) AbortTest(exception.Message);
        }

        public void AbortTest(string message)
        {
            // Each direct call adds the text to the current step and raises TestFailed again.
            Attributes[AbortedString] = "true";
            Status = Status.Aborted;
            var text = string.Format(AbortMessageFormat, message);
            AddDisplayText(text);
            if (TestFailed != null) TestFailed(text);
        }

        private Action CurrentAction(string code)
        {
            if (_currentAction == null) AddCall(new Action(code));
            return _currentAction;
        }
    }
}
