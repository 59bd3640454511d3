/*
 * Email substitution whose value comes from a selector that does not look at the trigger results
 * at all.
 */
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class WildEmailSub : EmailSub
    {

        private Func<string> _selector;

        public WildEmailSub(string name, string description, Func<string> selector)
            : base(name, description)
        {
            _selector = selector;
        }

        public override string GetSub(IList<TriggerExecutionResult> results)
        {
            // The selector runs on each call, so the value reflects the moment the email is built.
            return _selector();
        }
    }
}
