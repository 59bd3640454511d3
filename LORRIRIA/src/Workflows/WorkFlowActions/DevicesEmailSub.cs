using VelleNix;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Linq;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
  public class DevicesEmailSub : EmailSub
  {
    private readonly Func<Device, string> _selector;

    public DevicesEmailSub(string name, string description, Func<Device, string> selector) : base(name, description)
    {
      _selector = selector;
    }

    /// <summary>
    /// Returns the subject of the email given a collection of the results from the triggers
    /// </summary>
    /// <param name="results">The results of the trigger</param>
    /// <returns>The subject of the email</returns>
    public override string GetSub(IList<TriggerExecutionResult> results)
    {
      // The culture's list separator plus a space, so with a comma separator three devices read
      // "A, B, C"; the separator follows the current localization culture.
      string seperator = string.Format("{0} ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator);
      // Devices are listed in trigger order; no devices yields an empty subject, and a device in
      // several results appears once per result.
      return String.Join(seperator, results.SelectMany(result => result.Devices).Select(d => _selector(d)));
    }
  }
}
