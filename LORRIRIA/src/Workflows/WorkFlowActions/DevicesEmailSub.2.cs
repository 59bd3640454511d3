/*
 * Builds an email substitution string by applying the caller-supplied selector to every device in
 * every trigger result and joining the outputs with a culture-specific separator.
 */
using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class DevicesEmailSub : EmailSub
    {
        private Func<VelleNix.Device, string> _selector;

        public DevicesEmailSub(string name, string description, Func<VelleNix.Device, string> selector)
            : base(name, description)
        {
            _selector = selector;
        }

        public override string GetSub(IList<TriggerExecutionResult> results)
        {
            // The separator is the localization culture's list separator put into a resource
            // format and followed by one space; a device present in two results is listed twice.
            string sep = string.Format(Properties.WorkflowsRes.ListSeparatorFormat + " ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator);
            return string.Join(sep, results.SelectMany(r => r.Devices).Select(d => _selector(d)));
        }
    }
}
