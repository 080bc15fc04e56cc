using System.Collections.Generic;

namespace Valbeza.TestFramework
{
    /// <summary>A described part of a customer test: its actions, messages and, once failed, an image.</summary>
    public class Step
    {
        public Step(string description)
        {
            Description = description;
            Passed = true;
            Actions = new List<Action>();
            DisplayText = new List<string>();
        }

        public string Description { get; private set; }
        public bool Passed { get; set; }
        public IList<Action> Actions { get; private set; }
        public IList<string> DisplayText { get; private set; }
        /// <summary>PNG of the control under test as Base64, taken when the step first fails.</summary>
        public string Image { get; set; }
    }
}
