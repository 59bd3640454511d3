/*
 * Builds an email substitution by mapping each trigger result's trigger through a supplied
 * selector and joining the selected strings into one list using the current localization culture's
 * list separator.
 */
using VelleNix;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Workflows.WorkFlowTriggers;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class TriggersEmailSub : EmailSub
    {
        #region Fields

        private Func<WorkFlowTrigger, string> _selector;

        #endregion

        #region Constructors

        public TriggersEmailSub(string name, string description, Func<WorkFlowTrigger, string> selector)
            : base(name, description)
        {
            _selector = selector;
        }

        #endregion

        #region Methods
        public override string GetSub(IList<TriggerExecutionResult> results)
        {
            // Separator is the culture list separator plus a space, so with "," and values "A" and
            // "B" the result is "A, B"; empty results give an empty string.
            return string.Join(string.Format("{0} ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator), results.Select(val => _selector(val.Trigger)));
        }

        #endregion
    }
}
