using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CREFL2.Tests
{
    public class DialogTests
    {
        [Fact]
        public void FileListDB_ListsMatchingNamesAndOkSetsTheChosenOne()
        {
            string dir = TempFolder.Create();
            File.WriteAllText(Path.Combine(dir, "B.LST"), "");
            File.WriteAllText(Path.Combine(dir, "A.LST"), "");
            File.WriteAllText(Path.Combine(dir, "A.THS"), "");

            // The pattern "*LST" should list only the .LST names, sorted: B.LST is written first
            // but still comes second, and A.THS is left out.
            using (var dlg = new FileListDB(dir, "*LST", "Select LST file..."))
            {
                dlg.Show();
                ListBox list = dlg.Controls.OfType<ListBox>().Single();
                Assert.Equal(new object[] { "A.LST", "B.LST" }, list.Items.Cast<object>().ToArray());
                Assert.Equal("Select LST file...", dlg.Text);

                // With nothing selected, OK leaves the static filename null. This is how a real
                // pick is told apart from none.
                dlg.AcceptButton.PerformClick();
                Assert.Null(FileListDB.filename);

                list.SelectedIndex = 1;
                dlg.AcceptButton.PerformClick();
                Assert.Equal("B.LST", FileListDB.filename);
            }
            // filename is static and shared. Constructing a new dialog is expected to reset it to
            // null, so the B.LST picked above does not carry over.
            using (new FileListDB(dir, "*THS", "Select a THS file..."))
                Assert.Null(FileListDB.filename);
        }

        [Fact]
        public void CalibrateDB_GivesTheChosenMethod()
        {
            using (var dlg = new CalibrateDB())
            {
                dlg.Show();
                // CalibMethod is 0 before any click. The buttons are clicked out of order, so the
                // values show that Tubes sets 2 and Stepper sets 1, not a click count.
                Assert.Equal(0, CalibrateDB.CalibMethod);
                dlg.Controls.OfType<Button>().Single(b => b.Text == "Tubes").PerformClick();
                Assert.Equal(2, CalibrateDB.CalibMethod);
                dlg.Controls.OfType<Button>().Single(b => b.Text == "Stepper").PerformClick();
                Assert.Equal(1, CalibrateDB.CalibMethod);
            }
        }

        [Fact]
        public void Options_OkWritesParametersAndTheSettingsFileThatLoadSettingsReads()
        {
            string file = Path.Combine(TempFolder.Create(), "Test.settings");
            // Loading a path that does not exist yet points Parameters at it. OK later writes
            // there, and FileName keeps it.
            Parameters.LoadSettings(file);

            using (var dlg = new Options("Calibration", new Audio.SoundCard()))
            {
                dlg.Show();
                ((NumericUpDown)dlg.Controls.Find("numAttn", true)[0]).Value = 35;
                ((ComboBox)dlg.Controls.Find("cmbStim", true)[0]).SelectedIndex = 2;
                ((NumericUpDown)dlg.Controls.Find("numCavities", true)[0]).Value = 3;
                ((ComboBox)dlg.Controls.Find("cmbSoundCard", true)[0]).SelectedIndex = 0;
                dlg.AcceptButton.PerformClick();
            }

            Assert.True(File.Exists(file));
            // Loading a missing file in between resets Attenuation to its default of 20. The
            // values checked next can therefore only come from the file OK wrote.
            Parameters.LoadSettings(Path.Combine(Path.GetDirectoryName(file), "Missing.settings"));
            Assert.Equal(20, Parameters.Instance.datacollection.Attenuation);

            Parameters.LoadSettings(file);
            Parameters p = Parameters.Instance;
            Assert.Equal(35, p.datacollection.Attenuation);
            Assert.Equal(2, p.datacollection.StimInt);
            Assert.Equal("mln", p.datacollection.StimShortName);
            Assert.Equal(3, p.calibration.NumCavities);
            Assert.Equal(0, p.intSoundCard);
            Assert.Equal("Loopback stand-in", p.strSoundCard);
            Assert.Equal(file, p.FileName);
        }

        [Fact]
        public void LoadSettings_FallsBackToDefaultsForAFileWithoutSweeps()
        {
            string file = Path.Combine(TempFolder.Create(), "Bad.settings");
            File.WriteAllText(file, "<Parameters><Attenuation>50</Attenuation></Parameters>");

            Parameters.LoadSettings(file);

            // A file lacking Sweeps is dropped whole. Even its Attenuation of 50 is not kept, and
            // FileName falls back to DefaultFile.settings.
            Assert.Equal(20, Parameters.Instance.Attenuation);
            Assert.Equal(4, Parameters.Instance.Sweeps);
            Assert.Equal("DefaultFile.settings", Parameters.Instance.FileName);
        }
    }
}
