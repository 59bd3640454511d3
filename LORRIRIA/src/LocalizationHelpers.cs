/*
 * Keeps the UI texts of this application and of the Actipro Docking, Editors, Ribbon and Shared
 * controls in step with the language chosen through the WPFLocalizeExtension dictionary. The
 * static constructor subscribes to the dictionary's PropertyChanged event, so the handler is only
 * active once some member of this class has been touched. When the current culture changes, the
 * handler resets the raising thread's formatting culture, pushes the Actipro custom strings again
 * from the resource classes and refreshes the preference text. BindLocalizedStringToObject ties a
 * named property of any object to a resource key, and SupportedCultures lists the languages
 * offered.
 */
using ActiproSoftware.Products.Docking;
using VelleNix;
using MTCommon;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using DockSR = ActiproSoftware.Products.Docking.SR;
using DockSRName = ActiproSoftware.Products.Docking.SRName;
using EdSR = ActiproSoftware.Products.Editors.SR;
using EdSRName = ActiproSoftware.Products.Editors.SRName;
using FcSR = ActiproSoftware.Products.Shared.SR;
using FcSRName = ActiproSoftware.Products.Shared.SRName;
using RibSR = ActiproSoftware.Products.Ribbon.SR;
using RibSRName = ActiproSoftware.Products.Ribbon.SRName;

namespace LORRIRIA
{
    public static class LocalizationHelpers
    {
        /// <summary>
        /// Assembly prefix used by the three-argument binding overload; it is read once in the
        /// static constructor from the private-label default assembly, so a later change to that
        /// labeling information is not seen here.
        /// </summary>
        private static readonly string assemblyName;

        static LocalizationHelpers()
        {
            assemblyName = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.DefaultAssembly;
            // Subscribing here attaches the handler exactly once for the life of the process, and
            // it is never removed; a culture change made before the class is first used does not
            // reach the handler.
            LocalizeDictionary.Instance.PropertyChanged += LocalizationEngine_PropertyChanged;
        }

        /// <summary>
        /// Cache for SupportedCultures; it stays null until the first read that builds the list
        /// without throwing.
        /// </summary>
        private static IEnumerable<CultureInfo> supportedCultures;

        public static IEnumerable<CultureInfo> SupportedCultures
        {
            get
            {
                // Built lazily on the first read. If any Culture constant names a culture the
                // system does not know, the CultureInfo constructor throws, the field stays null
                // and every later read tries again.
                if (supportedCultures == null)
                {
                    var cultures = new List<CultureInfo>();
                    cultures.Add(new CultureInfo(Constants.Culture.English));
                    cultures.Add(new CultureInfo(Constants.Culture.FranceFrench));
                    cultures.Add(new CultureInfo(Constants.Culture.DenmarkDanish));
                    cultures.Add(new CultureInfo(Constants.Culture.NetherlandsDutch));
                    cultures.Add(new CultureInfo(Constants.Culture.FinlandFinnish));
                    cultures.Add(new CultureInfo(Constants.Culture.GermanyGerman));
                    cultures.Add(new CultureInfo(Constants.Culture.GreeceGreek));
                    cultures.Add(new CultureInfo(Constants.Culture.ItalyItalian));
                    cultures.Add(new CultureInfo(Constants.Culture.JapanJapanese));
                    cultures.Add(new CultureInfo(Constants.Culture.KoreaKorean));
                    cultures.Add(new CultureInfo(Constants.Culture.TraditionalChineseChina));
                    cultures.Add(new CultureInfo(Constants.Culture.SimplifiedChineseChina));
                    cultures.Add(new CultureInfo(Constants.Culture.NorwayNorwegian));
                    cultures.Add(new CultureInfo(Constants.Culture.PolandPolish));

                    // OrderBy is deferred, so the field holds a query over the list, not a sorted
                    // copy: each enumeration sorts the fourteen cultures by LCID again and yields
                    // the same CultureInfo objects in the same order. The order is by numeric
                    // locale id, not by display name.
                    supportedCultures = cultures.OrderBy(a => a.LCID);
                }

                return supportedCultures;
            }
        }

        /// <summary>
        /// Runs for every property change on the dictionary, but only a name that matches the
        /// current-culture constant exactly (ordinal, so case-sensitive) triggers the refresh; a
        /// null PropertyName would throw on the Equals call.
        /// </summary>
        private static void LocalizationEngine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(Constants.TranslationEngine.CurrentCultureProperty, StringComparison.Ordinal))
            {
                // Sets the formatting culture only on the thread that raised the event, and from
                // Helpers.SystemCulture rather than from the dictionary's new culture, so number
                // and date formats follow that value while texts follow the dictionary.
                Thread.CurrentThread.CurrentCulture = Helpers.SystemCulture;
                // The Actipro custom strings are fixed values set by LocalizeActiproStrings, so
                // they are pushed again here; without this call they would keep the texts of the
                // previous language.
                LocalizeActiproStrings();
                // The unit preferences' no-preference entry, read from the resources when they
                // were built, takes the new language too.
                Preferences.UpdateNoPrefText();
            }
        }

        /// <summary>
        /// Binds through the assembly read in the static constructor; the four-argument overload
        /// builds the key and the binding.
        /// </summary>
        public static void BindLocalizedStringToObject(object obj, string key, string propertyName)
        {
            BindLocalizedStringToObject(obj, key, propertyName, assemblyName);
        }

        /// <summary>
        /// Creates a LocExtension whose key is the assembly name, the ResourceStringDefaultProp
        /// constant and the resource key concatenated in that order, and binds it to the property
        /// named propertyName, found by reflection on obj's runtime type, so the value follows
        /// later culture changes. A null obj throws at GetType, and propertyName must match a
        /// public instance property exactly, including case.
        /// </summary>
        public static void BindLocalizedStringToObject(object obj, string key, string propertyName, string assembly)
        {
            new LocExtension(assembly + Constants.Localization.ResourceStringDefaultProp + key).SetBinding(obj, obj.GetType().GetProperty(propertyName));
        }

        /// <summary>
        /// Copies each translated Actipro text from this application's resource classes into the
        /// Actipro string tables, one SetCustomString call per key, where the key is the enum
        /// member's name from ToString. The resource properties are read at the moment of the call,
        /// so the texts set here stay as they are until the next call; the culture-change handler
        /// calls this again each time. A key left out here is not overridden by this method.
        /// </summary>
        public static void LocalizeActiproStrings()
        {
            // Docking
            DockSR.SetCustomString(DockSRName.UICommandActivateNextDocumentText.ToString(), ActiproDockingRes.UICommandActivateNextDocumentText);
            DockSR.SetCustomString(DockSRName.UICommandActivatePreviousDocumentText.ToString(), ActiproDockingRes.UICommandActivatePreviousDocumentText);
            DockSR.SetCustomString(DockSRName.UICommandActivatePrimaryDocumentText.ToString(), ActiproDockingRes.UICommandActivatePrimaryDocumentText);
            DockSR.SetCustomString(DockSRName.UICommandClosePrimaryDocumentText.ToString(), ActiproDockingRes.UICommandClosePrimaryDocumentText);
            DockSR.SetCustomString(DockSRName.UICommandCloseWindowText.ToString(), ActiproDockingRes.UICommandCloseWindowText);
            DockSR.SetCustomString(DockSRName.UICommandMakeDockedWindowText.ToString(), ActiproDockingRes.UICommandMakeDockedWindowText);
            DockSR.SetCustomString(DockSRName.UICommandMakeDocumentWindowText.ToString(), ActiproDockingRes.UICommandMakeDocumentWindowText);
            DockSR.SetCustomString(DockSRName.UICommandMakeFloatingWindowText.ToString(), ActiproDockingRes.UICommandMakeFloatingWindowText);
            DockSR.SetCustomString(DockSRName.UICommandMoveToNewHorizontalContainerText.ToString(), ActiproDockingRes.UICommandMoveToNewHorizontalContainerText);
            DockSR.SetCustomString(DockSRName.UICommandMoveToNewVerticalContainerText.ToString(), ActiproDockingRes.UICommandMoveToNewVerticalContainerText);
            DockSR.SetCustomString(DockSRName.UICommandMoveToNextContainerText.ToString(), ActiproDockingRes.UICommandMoveToNextContainerText);
            DockSR.SetCustomString(DockSRName.UICommandMoveToPreviousContainerText.ToString(), ActiproDockingRes.UICommandMoveToPreviousContainerText);
            DockSR.SetCustomString(DockSRName.UICommandToggleWindowAutoHideStateText.ToString(), ActiproDockingRes.UICommandToggleWindowAutoHideStateText);
            DockSR.SetCustomString(DockSRName.UIStandardSwitcherDocumentsText.ToString(), ActiproDockingRes.UIStandardSwitcherDocumentsText);
            DockSR.SetCustomString(DockSRName.UIStandardSwitcherToolWindowsText.ToString(), ActiproDockingRes.UIStandardSwitcherToolWindowsText);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerToggleAutoHideButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerToggleAutoHideButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerCloseButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerCloseButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerOptionsButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerOptionsButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerMinimizeButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerMinimizeButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerMaximizeButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerMaximizeButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIWindowControlCloseButtonToolTip.ToString(), ActiproDockingRes.UIWindowControlCloseButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIWindowControlMaximizeButtonToolTip.ToString(), ActiproDockingRes.UIWindowControlMaximizeButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIWindowControlMinimizeButtonToolTip.ToString(), ActiproDockingRes.UIWindowControlMinimizeButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIWindowControlRestoreButtonToolTip.ToString(), ActiproDockingRes.UIWindowControlRestoreButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIAdvancedTabControlScrollBackwardButtonToolTip.ToString(), ActiproDockingRes.UIAdvancedTabControlScrollBackwardButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIAdvancedTabControlScrollForwardButtonToolTip.ToString(), ActiproDockingRes.UIAdvancedTabControlScrollForwardButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIAdvancedTabItemCloseButtonToolTip.ToString(), ActiproDockingRes.UIAdvancedTabItemCloseButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIAdvancedTabItemKeepOpenButtonToolTip.ToString(), ActiproDockingRes.UIAdvancedTabItemKeepOpenButtonToolTip);
            DockSR.SetCustomString(DockSRName.UIAdvancedTabItemToggleLayoutKindButtonToolTip.ToString(), ActiproDockingRes.UIAdvancedTabItemToggleLayoutKindButtonToolTip);
            DockSR.SetCustomString(DockSRName.UICommandCloseAllDocumentsText.ToString(), ActiproDockingRes.UICommandCloseAllDocumentsText);
            DockSR.SetCustomString(DockSRName.UICommandCloseOthersText.ToString(), ActiproDockingRes.UICommandCloseOthersText);
            DockSR.SetCustomString(DockSRName.UICommandKeepTabOpenText.ToString(), ActiproDockingRes.UICommandKeepTabOpenText);
            DockSR.SetCustomString(DockSRName.UICommandMoveToPrimaryMdiHostText.ToString(), ActiproDockingRes.UICommandMoveToPrimaryMdiHostText);
            DockSR.SetCustomString(DockSRName.UICommandPinTabText.ToString(), ActiproDockingRes.UICommandPinTabText);
            DockSR.SetCustomString(DockSRName.UIToolWindowContainerRestoreButtonToolTip.ToString(), ActiproDockingRes.UIToolWindowContainerRestoreButtonToolTip);

            // Editors
            EdSR.SetCustomString(EdSRName.UICalendarClearButtonText.ToString(), ActiproEditorsRes.UICalendarClearButtonText);
            // Each product has its own SR table and SRName enum, and the aliases at the top keep
            // the four apart, so a key must be set on the table of the product whose controls show
            // it.
            EdSR.SetCustomString(EdSRName.UICalendarTodayButtonText.ToString(), ActiproEditorsRes.UICalendarTodayButtonText);
            EdSR.SetCustomString(EdSRName.UISpinnerDecrementButtonToolTip.ToString(), ActiproEditorsRes.UISpinnerDecrementButtonToolTip);
            EdSR.SetCustomString(EdSRName.UISpinnerIncrementButtonToolTip.ToString(), ActiproEditorsRes.UISpinnerIncrementButtonToolTip);

            // Ribbon
            RibSR.SetCustomString(RibSRName.UIApplicationButtonLabelText.ToString(), ActiproRibbonRes.UIApplicationButtonLabelText);
            RibSR.SetCustomString(RibSRName.UIApplicationButtonScreenTipHeaderText.ToString(), ActiproRibbonRes.UIApplicationButtonScreenTipHeaderText);
            RibSR.SetCustomString(RibSRName.UIColorPickerGalleryItemShadeDarkerToolTip.ToString(), ActiproRibbonRes.UIColorPickerGalleryItemShadeDarkerToolTip);
            RibSR.SetCustomString(RibSRName.UIColorPickerGalleryItemShadeLighterToolTip.ToString(), ActiproRibbonRes.UIColorPickerGalleryItemShadeLighterToolTip);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemAddToQatText.ToString(), ActiproRibbonRes.UICustomizeMenuItemAddToQatText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemCustomizeQatText.ToString(), ActiproRibbonRes.UICustomizeMenuItemCustomizeQatText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemMinimizeRibbonText.ToString(), ActiproRibbonRes.UICustomizeMenuItemMinimizeRibbonText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemMoreCommandsText.ToString(), ActiproRibbonRes.UICustomizeMenuItemMoreCommandsText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemRemoveFromQatText.ToString(), ActiproRibbonRes.UICustomizeMenuItemRemoveFromQatText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemShowAboveRibbonText.ToString(), ActiproRibbonRes.UICustomizeMenuItemShowAboveRibbonText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemShowBelowRibbonText.ToString(), ActiproRibbonRes.UICustomizeMenuItemShowBelowRibbonText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemShowQatAboveRibbonText.ToString(), ActiproRibbonRes.UICustomizeMenuItemShowQatAboveRibbonText);
            RibSR.SetCustomString(RibSRName.UICustomizeMenuItemShowQatBelowRibbonText.ToString(), ActiproRibbonRes.UICustomizeMenuItemShowQatBelowRibbonText);
            RibSR.SetCustomString(RibSRName.UICustomizeQatApplicationMenuText.ToString(), ActiproRibbonRes.UICustomizeQatApplicationMenuText);
            RibSR.SetCustomString(RibSRName.UICustomizeQatMenuHeaderText.ToString(), ActiproRibbonRes.UICustomizeQatMenuHeaderText);
            RibSR.SetCustomString(RibSRName.UICustomizeQatTabText.ToString(), ActiproRibbonRes.UICustomizeQatTabText);
            RibSR.SetCustomString(RibSRName.UIPopupGalleryFilterAllText.ToString(), ActiproRibbonRes.UIPopupGalleryFilterAllText);
            RibSR.SetCustomString(RibSRName.UIQuickAccessToolBarCustomizeButtonToolTip.ToString(), ActiproRibbonRes.UIQuickAccessToolBarCustomizeButtonToolTip);
            RibSR.SetCustomString(RibSRName.UIQuickAccessToolBarOverflowButtonToolTip.ToString(), ActiproRibbonRes.UIQuickAccessToolBarOverflowButtonToolTip);
            RibSR.SetCustomString(RibSRName.UIRecentDocumentListHeaderText.ToString(), ActiproRibbonRes.UIRecentDocumentListHeaderText);
            // Automation names are set as well as tool tips, so UI Automation clients get the
            // translated pin and unpin texts too.
            RibSR.SetCustomString(RibSRName.UIRecentDocumentPinButtonPinAutomationName.ToString(), ActiproRibbonRes.UIRecentDocumentPinButtonPinAutomationName);
            RibSR.SetCustomString(RibSRName.UIRecentDocumentPinButtonPinToolTip.ToString(), ActiproRibbonRes.UIRecentDocumentPinButtonPinToolTip);
            RibSR.SetCustomString(RibSRName.UIRecentDocumentPinButtonUnpinAutomationName.ToString(), ActiproRibbonRes.UIRecentDocumentPinButtonUnpinAutomationName);
            RibSR.SetCustomString(RibSRName.UIRecentDocumentPinButtonUnpinToolTip.ToString(), ActiproRibbonRes.UIRecentDocumentPinButtonUnpinToolTip);
            RibSR.SetCustomString(RibSRName.UIScreenTipPressF1ForMoreHelpText.ToString(), ActiproRibbonRes.UIScreenTipPressF1ForMoreHelpText);
            RibSR.SetCustomString(RibSRName.UIScreenTipToggleMinimizationDownDescription.ToString(), ActiproRibbonRes.UIScreenTipToggleMinimizationDownDescription);
            RibSR.SetCustomString(RibSRName.UIScreenTipToggleMinimizationDownHeader.ToString(), ActiproRibbonRes.UIScreenTipToggleMinimizationDownHeader);
            RibSR.SetCustomString(RibSRName.UIScreenTipToggleMinimizationUpDescription.ToString(), ActiproRibbonRes.UIScreenTipToggleMinimizationUpDescription);
            RibSR.SetCustomString(RibSRName.UIScreenTipToggleMinimizationUpHeader.ToString(), ActiproRibbonRes.UIScreenTipToggleMinimizationUpHeader);

            // Shared
            FcSR.SetCustomString(FcSRName.UICommandCloseWindowText.ToString(), ActiproSharedRes.UICommandCloseWindowText);
            // The Shared table has its own close-window key, separate from the Docking one set
            // above; each must be set for both products to show the translated text.
            FcSR.SetCustomString(FcSRName.UICommandMaximizeWindowText.ToString(), ActiproSharedRes.UICommandMaximizeWindowText);
            FcSR.SetCustomString(FcSRName.UICommandMinimizeWindowText.ToString(), ActiproSharedRes.UICommandMinimizeWindowText);
            FcSR.SetCustomString(FcSRName.UICommandRestoreWindowText.ToString(), ActiproSharedRes.UICommandRestoreWindowText);
        }
    }
}
