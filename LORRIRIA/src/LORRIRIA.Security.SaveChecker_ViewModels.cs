/*
 * Wraps a report for a save prompt, raising change notifications so bound views follow the report
 * and the chosen save decision.
 */
using MTCommon;
using LORRIRIA.Reports;
using System.IO;
using VelleNix.Helpers;

namespace LORRIRIA
{
    public class SaveItem : NotifyPropertyChangedBase
    {
        private MTReport report;
        public MTReport Report { get => report; private set { report = value; OnPropertyChanged(nameof(Report)); } }
        private SaveDecision decision = SaveDecision.SaveToDB;
        public SaveDecision Decision { get => decision; set { decision = value; OnPropertyChanged(nameof(Decision)); } }
        public SaveItem(MTReport reportItem)
        {
            Report = reportItem;
            // Only a report last saved to a file starts with the file choice; any other
            // destination starts with the database choice.
            switch(reportItem.LastSaveDestination)
            {
                case SaveDestination.File:
                    Decision = SaveDecision.SaveToFile;
                    break;

                default:
                    Decision = SaveDecision.SaveToDB;
                    break;
            }
        }
    }
}
