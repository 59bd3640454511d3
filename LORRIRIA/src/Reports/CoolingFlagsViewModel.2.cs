/*
 * Edits a CoolingFlagCollection for the cooling flags dialog. Its commands add flags with unused
 * numbered names and remove the last flag while keeping at least one. ValidateFlags checks names
 * and threshold order before the dialog accepts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using ObdaLio.Helpers;

using LORRIRIA.Properties;

namespace LORRIRIA.Reports
{
    public class CoolingFlagsViewModel : MTCommon.NotifyPropertyChangedBase
    {
        #region Fields

        CoolingFlagCollection _collection;
        int _currentFlagNum;
        ICommand css;
        ICommand cst;

        #endregion

        #region Constructors

        public CoolingFlagsViewModel(CoolingFlagCollection collection)
        {
            _collection = collection;
            AddFlagCommand = new RelayCommand(Add_Execute);
            // Removal is disabled once one flag is left, and Remove_Execute checks the same count
            // again before removing the last flag.
            RemoveFlagCommand = new RelayCommand(Remove_Execute, o => FlagCollection.Flags.Count > 1);
        }

        #endregion

        #region Properties

        public CoolingFlagCollection FlagCollection => _collection;

        public ICommand AddFlagCommand
        {
            get => css; private set => css = value;
        }

        public ICommand RemoveFlagCommand
        {
            get => cst; private set => cst = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates that cooling flags are in descending order
        /// </summary>
        public bool ValidateFlags()
        {
            // Starting at double.MaxValue lets any first threshold pass. Each later threshold must
            // be strictly below the one before it, so 60, 21, 21 fails on the third flag. Only the
            // first problem found is reported.
            double max = double.MaxValue;
            foreach(CoolingFlag flag in FlagCollection.Flags)
            {
                if (string.IsNullOrWhiteSpace(flag.Name))
                {
                    MessageBox.Show(CoolingFlagsRes.FlagNamesEmpty, CoolingFlagsRes.InvalidFlags);
                    return false;
                }
                else if (flag.Threshold >= max)
                {
                    MessageBox.Show(CoolingFlagsRes.FlagThresholdsMustBeDescending, CoolingFlagsRes.InvalidFlags);
                    return false;
                }
                max = flag.Threshold;
            }
            return true;
        }

        #region Commands

        /// <summary>
        /// The counter never falls below the flag count and never goes back down. For example, with
        /// two flags and the counter at 0, the counter becomes 2 and the first name tried is the
        /// resource prefix followed by 3. If that name is already used, the prefix followed by 4 is
        /// tried next.
        /// </summary>
        void Add_Execute(object sender)
        {
            // Try to avoid a flag name that is duplicated somewhere.
            _currentFlagNum = Math.Max(FlagCollection.Flags.Count, _currentFlagNum);
            string name = CoolingFlagsRes.Flag;
            string newName = string.Empty;
            do
            {
                _currentFlagNum++;
                newName = name + _currentFlagNum;
            } while (FlagCollection.Flags.Any(a => a.Name.Equals(newName)));

            // A new flag starts at threshold 0, which ValidateFlags rejects unless it is below the
            // previous flag's threshold.
            FlagCollection.Flags.Add(new CoolingFlag(newName, 0));
        }

        void Remove_Execute(object sender)
        {
            if (FlagCollection.Flags.Count > 1)
                FlagCollection.Flags.Remove(FlagCollection.Flags.Last());
        }

        #endregion

        #endregion
    }
}
