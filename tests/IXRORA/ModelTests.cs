/*
 * The program's non-UI models and helpers: MainWindowModel and the module view model (cloning,
 * change notification, voltage rounding), IXRORA's SerializationHelper and ThreadsFinishedCounters.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using IXRORA;
using IXRORA.app_code;
using IXRORA.UC_UserControls;
using Xunit;

namespace Tests.IXRORA
{
    /// <summary>
    /// Joins the Board collection since the logging switch on MainWindowModel also drives the
    /// wrapper the board tests use.
    /// </summary>
    [Collection("Board")]
    public class ModelTests
    {
        [Fact]
        public void MainWindowModelClonesItsSettingsAndNotifiesTheLoggingSwitch()
        {
            var model = new MainWindowModel { UseDefaultSettings = false };
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Only this set is expected to notify; changing UseDefaultSettings, here or on the
            // clone, raises nothing on the original.
            model.IsLoggingAPICalls = false;

            // The clone carries the settings over but is separate: changing it leaves the original
            // false.
            var copy = (MainWindowModel)model.Clone();
            Assert.False(copy.UseDefaultSettings);
            copy.UseDefaultSettings = true;

            Assert.False(model.UseDefaultSettings);
            Assert.Equal(new[] { "IsLoggingAPICalls" }, changed);
        }

        [Fact]
        public void ViewModelRoundsTheVoltageToTwoDecimals()
        {
            var viewModel = new UC_ModuleConfiguration_ViewModel();
            string changed = null;
            viewModel.PropertyChanged += (s, e) => changed = e.PropertyName;
            // 3.456 is rounded to 3.46, and the change is announced under the property's name.
            viewModel.SFP_Set_Voltage = 3.456;
            Assert.Equal(3.46, viewModel.SFP_Set_Voltage);
            Assert.Equal("SFP_Set_Voltage", changed);
        }

        [Fact]
        public void SerializationHelperRoundTripsAndSwallowsBadInput()
        {
            // The folder does not exist yet, so Serialize must create it.
            string folder = Path.Combine(Path.GetTempPath(), "ixrora-tests", Path.GetRandomFileName());
            string file = Path.Combine(folder, "model.xml");
            SerializationHelper.Serialize(new MainWindowModel { UseDefaultSettings = false }, file);
            Assert.False(SerializationHelper.DeSerialize<MainWindowModel>(file).UseDefaultSettings);

            var sb = new StringBuilder();
            SerializationHelper.Serialize(new UC_ModuleConfiguration_ViewModel { CDR_LBW = 7 }, ref sb);
            Assert.Equal(7, SerializationHelper.DeSerialize<UC_ModuleConfiguration_ViewModel>(sb).CDR_LBW);

            // Unreadable XML gives null, while a missing file gives a new default object with
            // UseDefaultSettings true.
            File.WriteAllText(file, "<MainWindowModel><broken");
            Assert.Null(SerializationHelper.DeSerialize<MainWindowModel>(file));
            Assert.True(SerializationHelper.DeSerialize<MainWindowModel>(Path.Combine(folder, "missing.xml")).UseDefaultSettings);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ThreadsFinishedCountersCountWhatIsNotDisposed()
        {
            // Measured against the start value since the count is static; each construction adds
            // one and each Dispose removes it.
            int before = ThreadsFinishedCounters.ActiveThreads;
            using (new ThreadsFinishedCounters())
            using (new ThreadsFinishedCounters())
            {
                Assert.Equal(before + 2, ThreadsFinishedCounters.ActiveThreads);
            }
            Assert.Equal(before, ThreadsFinishedCounters.ActiveThreads);
        }
    }
}
