/*
 * Checks that the preferences view models write their choices into FullApplicationState and that
 * the choices survive a reload from the settings file. Each test edits a view model, saves, calls
 * FullApplicationState.Load() and reads the result through Preferences, often building a fresh
 * view model to see the saved value shown again. The last test checks the mode descriptions and
 * preset names that the export rows look entries up by.
 */
using System;
using System.Linq;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration.HiddenOptions;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;
using JALRIVIO.JPEGMini.Common.Entities;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The preferences pages save into the application state; each test reads it back from the settings file.
    /// </summary>
    [Collection("Application state")]
    public class PreferencesTests : StateTestBase
    {
        /// <summary>
        /// Read through CurrentState on every use, so after FullApplicationState.Load() it returns
        /// the reloaded preferences rather than the ones edited before.
        /// </summary>
        private static YarlsPreferences Preferences => FullApplicationState.CurrentState.YarlsPreferences;

        [Fact]
        public void HiddenOptions_CpuLimitChosenInTheTab_IsSavedAndShownAgain()
        {
            var indicatorUpdates = 0;
            // Counts the requests to update the preference indicator text; Save must make exactly
            // one.
            Preferences.ShouldPreferenceTextChange = () => indicatorUpdates++;
            var tab = new HiddenOptionsViewModel();
            tab.InitData();
            Assert.Equal(CPULimit.MaxPower, tab.CpuLimit);

            // Choosing a limit changes only the tab; the preferences keep MaxPower until Save.
            tab.SetCurrentCpuLimit(CPULimit.QurterPower);
            Assert.Equal(CPULimit.MaxPower, Preferences.CpuLimit);
            tab.Save();

            Assert.Equal(1, indicatorUpdates);
            FullApplicationState.Load();
            Assert.Equal(CPULimit.QurterPower, Preferences.CpuLimit);
            var shownAgain = new HiddenOptionsViewModel();
            shownAgain.InitData();
            Assert.Equal(CPULimit.QurterPower, shownAgain.CpuLimit);
        }

        [Fact]
        public void PrivacyPage_StatisticsSwitchedOff_IsSavedAndShownAgain()
        {
            var page = new PreferencesSecurityViewModel();
            // Statistics collection is on by default.
            Assert.True(page.CollectStats);

            page.CollectStats = false;
            page.Save();

            FullApplicationState.Load();
            Assert.False(Preferences.CollectStats);
            Assert.False(new PreferencesSecurityViewModel().CollectStats);
        }

        [Fact]
        public void OlderDialog_NoFolderChecked_ReplacesTheOriginalsAndKeepsTheRows()
        {
            Preferences.SaveAsNewFiles = true;
            // Row 0 becomes a MaxWidth row of 640 with id 2500; with SaveAsNewFiles on, the dialog
            // shows it as folder 1 checked and its value as the size.
            Preferences.ExportOptionsCollection[0] = new ExportOption { Id = 2500, CurrentType = ExportOptionsConstants.ExportOptionsEnum.MaxWidth, Value = "640" };
            var dialog = new PreferencesDialogViewModel();
            var closed = false;
            // Save must raise RequestClose, the dialog's way of closing itself.
            dialog.RequestClose += () => closed = true;
            Assert.True(dialog.ExportToFolder_1);
            Assert.False(dialog.ExportToFolder_2);
            Assert.Equal("640", dialog.Size);

            // What the dialog does in trial mode.
            dialog.ExportToFolder_1 = false;
            dialog.SaveCommand.Execute(null);

            Assert.True(closed);
            FullApplicationState.Load();
            // With no folder checked the photos replace their originals, but the export rows are
            // kept as they were: still one row, id 2500.
            Assert.False(Preferences.SaveAsNewFiles);
            Assert.Equal(2500, Preferences.ExportOptionsCollection.Single().Id);
        }

        [Fact]
        public void OlderDialog_CheckedFolders_BecomeExportRowsOfTheTypedSize()
        {
            var dialog = new PreferencesDialogViewModel();
            // Defaults: no folder checked, size 1200.
            Assert.False(dialog.ExportToFolder_1);
            Assert.Equal("1200", dialog.Size);

            dialog.ExportToFolder_1 = true;
            dialog.ExportToFolder_3 = true;
            dialog.Size = "800";
            // The CPU limit is set on the _CPUlimit field directly; Save carries it into CpuLimit.
            dialog._CPUlimit = CPULimit.HalfPower;
            dialog.SaveCommand.Execute(null);

            FullApplicationState.Load();
            Assert.True(Preferences.SaveAsNewFiles);
            // Checked folders export into subfolders, not next to the originals.
            Assert.False(Preferences.ExportToOriginalFolder);
            Assert.Equal(CPULimit.HalfPower, Preferences.CpuLimit);
            Assert.Equal(2, Preferences.ExportOptionsCollection.Count);
            // The first folder's original size row takes the typed size too, and the dialog shows it again; the new
            // row resizes into its own subfolder.
            Assert.Equal(ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, Preferences.ExportOptionsCollection[0].CurrentType);
            Assert.Equal("800", new PreferencesDialogViewModel().Size);
            var added = Preferences.ExportOptionsCollection[1];
            Assert.Equal(ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, added.CurrentType);
            Assert.Equal("800", added.Value);
            // Folder 3's row resizes into a subfolder named after that folder and gets an id of
            // 2000 or more.
            Assert.Equal("Folder 3", added.CustomFolder);
            Assert.True(added.Id >= 2000);
        }

        [Fact]
        public void ExportRows_FindTheirListEntryByTextsThatNoModeOrPresetShares()
        {
            // A row picks a mode by its description and a preset by its name, so one text for two
            // entries would select the wrong one.
            var modes = Enum.GetValues(typeof(ExportOptionsConstants.ExportOptionsEnum)).Cast<ExportOptionsConstants.ExportOptionsEnum>()
                .Select(mode => mode.GetDescription()).ToList();
            // All mode descriptions differ.
            Assert.Equal(modes.Count, modes.Distinct().Count());

            var presets = Preferences.CustomDefaultOptionsCollection.Concat(Preferences.CustomDefaultVideoOptionsCollection).ToList();
            Assert.All(presets, preset =>
            {
                Assert.True(preset.IsCustom);
                Assert.DoesNotContain(preset.Name, modes);
                // New presets draw their ids from 2000 up.
                Assert.InRange(preset.Id, 1, 1999);
            });
            // Presets also differ from each other by name and by id.
            Assert.Equal(presets.Count, presets.Select(preset => preset.Name).Distinct().Count());
            Assert.Equal(presets.Count, presets.Select(preset => preset.Id).Distinct().Count());
        }
    }
}
