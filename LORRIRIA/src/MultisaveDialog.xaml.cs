/*
 * Lets the user choose, for each changed report, whether to skip it, save it to the database or
 * save it to a file, and then carries out those choices when OK is pressed. SetItems wraps each
 * report in a SaveItem and binds that list to lstItems. The same list is then read by the OK and
 * change-all handlers, so SetItems must be called before the dialog is used. The OK handler works
 * through the items in order and stops at the first declined save or exception without setting
 * DialogResult. Items saved before that point stay saved.
 */
using LORRIRIA.Reports;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using LORRIRIA.Security;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MultisaveDialog.xaml
    /// </summary>
    public partial class MultisaveDialog : ObdaLio.IconlessWindow
    {
        private List<SaveItem> saveItems = new List<SaveItem>();
        /// <summary>
        /// Maps each SaveDecision to its display text from the resources; SaveDecisions returns
        /// this same dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<SaveDecision, string> saveDecisions = new Dictionary<SaveDecision, string>() { { SaveDecision.NoSave, LORRIRIA.Properties.Resources.DoNotSave }, { SaveDecision.SaveToDB, LORRIRIA.Properties.Resources.SaveToDatabase }, { SaveDecision.SaveToFile, LORRIRIA.Properties.Resources.SaveToFile } };



        /// <summary>
        /// Constructor
        /// </summary>
        public MultisaveDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// What decisions the user should be able to make
        /// </summary>
        public Dictionary<SaveDecision, string> SaveDecisions
        {
            get
            {
                return saveDecisions;
            }
        }




        /// <summary>
        /// Items that have changed and will possibly be saved
        /// </summary>
        /// <param name="items">Reports, one for each dataset</param>
        public void SetItems(IEnumerable<LORRIRIA.Reports.MTReport> items)
        {
            // Clearing first means a second call to SetItems replaces the list instead of
            // appending to it.
            saveItems.Clear();
            foreach (var item in items)
            {
                saveItems.Add(new SaveItem(item));
            }

            this.lstItems.ItemsSource = saveItems;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (SaveItem item in saveItems.Where(si => si.Decision != SaveDecision.NoSave))//all that have decisions to save in one way or another
                {
                    switch (item.Decision)
                    {
                        case SaveDecision.SaveToDB:
                            // A false result from the database save UI returns before DialogResult
                            // is set, so the dialog stays open and earlier saves in this loop are
                            // not undone.
                            if (!DialogHelpers.UISaveToDatabase(item.Report, this))
                            { //we negated a save, so stop out the whole save operation
                                return;
                            }
                            break;
                        case SaveDecision.SaveToFile:
                            // Saves without prompting only when the last save went to a file whose
                            // folder still exists. A report last saved to a database, or whose
                            // folder has since been deleted, falls through to the UISave prompt.
                            if(item.Report.LastSaveDestination == SaveDestination.File && 
                                Directory.Exists(Path.GetDirectoryName(item.Report.LastSaveLocation)))
                            {
                                item.Report.Save();
                                // Only this silent path writes its own audit entry here.
                                Secure.WriteToAuditTrail(string.Format(
                                    LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat,
                                    item.Report.Title,
                                    item.Report.LastSaveLocation));
                            }
                            else if (!DialogHelpers.UISave(item.Report))
                            { //user doesn't want a save happening here, so stop out the save operation
                                return;
                            }
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from any item is reported with its inner message, and DialogResult
                // is left unset.
                System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorOccurredWhileSavingFormat, ExtensionMethods.GetInnerMessage(ex)), LORRIRIA.Properties.Resources.UnableToSave, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            // Reached only when every item marked for saving was saved without being declined.
            this.DialogResult = true;
        }

        private void btnChangeAll_Click(object sender, RoutedEventArgs e)
        {
            // Requires a selection in comboDecideAll whose SelectedValue is a SaveDecision;
            // without one, the cast cannot succeed.
            SaveDecision decision=(SaveDecision)comboDecideAll.SelectedValue;
            foreach (SaveItem saveItem in saveItems)
            {
                saveItem.Decision = decision;
            }

        }





    }
}
