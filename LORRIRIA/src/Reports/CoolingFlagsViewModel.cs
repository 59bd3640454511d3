/*
 * Backs the cooling-flag editor by exposing the collection, add and remove commands, and a
 * validation check run before the dialog accepts. Validation demands non-blank names and
 * thresholds that strictly fall in list order, which matches the order in which the summary
 * display steps through the flags.
 */
using VelleNix.Helpers;
using MTCommon;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Reports
{
    public class CoolingFlagsViewModel : NotifyPropertyChangedBase
    {
        #region Private Fields
        private CoolingFlagCollection _collection;
        private int _currentFlagNum;
        #endregion Private Fields

        #region public Constructors
        public CoolingFlagsViewModel(CoolingFlagCollection collection)
        {
            _collection = collection;

            this.AddFlagCommand = new RelayCommand(new Action<object>(Add_Execute));
            // Removal is enabled only while more than one flag exists, so these commands always
            // leave at least one flag.
            this.RemoveFlagCommand = new RelayCommand(new Action<Object>(Remove_Execute), o => FlagCollection.Flags.Count > 1);
        }
        #endregion public Constructors

        #region Public Properties
        public CoolingFlagCollection FlagCollection
        {
            get { return _collection; }
        }

        public ICommand AddFlagCommand { get; private set; }
        public ICommand RemoveFlagCommand { get; private set; }
        #endregion Public Properties

        #region Public Functions
        public Boolean ValidateFlags()
        {
            double highestThreshold = Double.MaxValue;

            foreach (CoolingFlag flag in FlagCollection.Flags)
            {
                if (string.IsNullOrWhiteSpace(flag.Name))
                {
                    MessageBox.Show(CoolingFlagsRes.FlagNamesEmpty, CoolingFlagsRes.InvalidFlags);
                    return false;
                }
                else if (flag.Threshold >= highestThreshold)
                {
                    MessageBox.Show(CoolingFlagsRes.FlagThresholdsMustBeDescending, CoolingFlagsRes.InvalidFlags);
                    return false;
                }

                highestThreshold = flag.Threshold;
            }

            return true;
        }
        #endregion Public Functions

        #region Private Functions
        private void Add_Execute(object sender)
        {
            // The counter never drops below the flag count and persists across calls. With three
            // flags and the counter at 3, the first candidate number is 4; if that name exists, 5
            // is tried, and so on.
            _currentFlagNum = Math.Max(FlagCollection.Flags.Count, _currentFlagNum);
            string flag = CoolingFlagsRes.Flag;

            string flagName = string.Empty;
            do
            {
                _currentFlagNum++;
                flagName = flag + _currentFlagNum.ToString();
            }
            while (FlagCollection.Flags.Any(a => a.Name.Equals(flagName)));

            // New flags start at threshold zero and are appended at the end.
            FlagCollection.Flags.Add(new CoolingFlag(flagName, 0));
        }

        private void Remove_Execute(object sender)
        {
            if (FlagCollection.Flags.Count > 1)
                FlagCollection.Flags.Remove(FlagCollection.Flags.Last());
        }
        #endregion Private Functions
    }
}
