/*
 * Email substitution that lists one value per trigger result, with each value chosen by the
 * selector given at construction.
 */
using LORRIRIA.Workflows.WorkFlowTriggers;
using WPFLocalizeExtension.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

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
            // The separator follows the current localization culture, for example ", " where the
            // list separator is a comma. An empty results list gives an empty string.
            string sep = $"{LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator} ";
            return string.Join(sep, results.Select(val => _selector(val.Trigger)));
        }
    }
}
