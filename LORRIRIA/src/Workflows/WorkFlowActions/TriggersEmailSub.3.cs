/*
 * An email substitution that turns each trigger result into text through the selector given at
 * construction. It joins the pieces with the localization culture's list separator.
 */
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Linq;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class TriggersEmailSub : EmailSub
    {
        private Func<WorkFlowTrigger, string> _selector;

        public TriggersEmailSub(string name, string description, Func<WorkFlowTrigger, string> selector)
            : base(name, description)
        {
            _selector = selector;
        }

        public override string GetSub(IList<TriggerExecutionResult> results)
        {
            string separator = $"{LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator} ";
            // With separator "," and triggers yielding "A" and "B", the result is "A, B". No
            // results give an empty string.
            return string.Join(separator, results.Select(val => _selector(val.Trigger)));
        }
    }
}
