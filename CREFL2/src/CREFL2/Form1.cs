/*
 * Runs the measurement window for ear-canal and cavity reflectance: it measures runs of sweep sets
 * through REFL and the sound card, shows each attempt in plots and an accept/reject grid, saves
 * finished runs to MAT and DAT files, and derives Thevenin source data with external tools. Run,
 * Thevenin Calibration and Check Fit each load their counts and stimulus into the shared
 * Parameters.Instance and then enter RunREFLECTANCE. From there REFLECTANCEProcess measures one
 * run, and WorkCompleted and ReRun hand it to AcceptAndContinue. AcceptAndContinue stores the run
 * in ReflectanceRun and calls RunREFLECTANCE again, so a whole sequence is one synchronous call
 * chain that ends in a save once the stored count reaches TotalRuns. The flags bStop, bSave, bLST,
 * bCalibrate and bCheckFit steer that chain, and Application.DoEvents inside it is what lets a
 * Stop click take effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CREFL2.View;
using MatLoadSave;
using ZedGraph;
namespace CREFL2
{
    public partial class Form1 : Form
    {
        #region PRIVATE FIELDS

        [DllImport("kernel32.dll")]
        static extern uint WinExec(string lpCmdLine, uint uCmdShow);

        [DllImport("User32")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        /// <summary>
        /// Panes of the six graph controls, taken in the constructor. plotTime and plotFreq hold
        /// the live sweep curves and loaded files, plotStim holds the stimulus, and plotTHz,
        /// plotTHp and plotPhase hold the Thevenin results.
        /// </summary>
        private GraphPane plotTime;
        private GraphPane plotFreq;
        private GraphPane plotStim;
        private GraphPane plotTHz;
        private GraphPane plotTHp;
        private GraphPane plotPhase;
        /// <summary>
        /// MAT-file variable set shared by both save paths, which fill it field by field before
        /// SaveCal. mnuOpen_Click replaces it with the loaded file, so it holds whichever of the
        /// two came last.
        /// </summary>
        private MatLoadSave.csVAR dat = new MatLoadSave.csVAR();

        /// <summary>
        /// Set by StopProcess, which runs during Application.DoEvents in ProgressChanged. The sweep
        /// loop and ReRun read it to end the chain, and RunREFLECTANCE clears it when a new run
        /// starts.
        /// </summary>
        private bool bStop;
        /// <summary>
        /// Makes REFLECTANCEProcess use channel 2 instead of alternating channels.
        /// </summary>
        private bool bCheckFit;
        /// <summary>
        /// Turns on the "place probe in pipe" prompts that AcceptAndContinue shows between pairs of
        /// runs. btnCalibrate_Click sets it and btnRun_Click clears it.
        /// </summary>
        private bool bCalibrate;
        /// <summary>
        /// True while an LST file drives the sequence. TotalRuns then comes from the row count,
        /// AcceptAndContinue loads each row's settings, and the save step uses MultiSave instead of
        /// UniSave.
        /// </summary>
        private bool bLST;
        /// <summary>
        /// MultiSave and UniSave return at once when this is false. StopProcess and RunCheckFit
        /// clear it; Run and calibration set it.
        /// </summary>
        private bool bSave = true;
        /// <summary>
        /// Run being measured, or null between runs. RunREFLECTANCE treats a non-null value as a
        /// run to store and continue from, and null as the cue to start a new one.
        /// </summary>
        private Run CurrentRun;
        /// <summary>
        /// Finished runs in measurement order. Its count picks the output channel, the LST row, the
        /// plot colour and the pipe number, and reaching TotalRuns triggers the save.
        /// </summary>
        private List<Run> ReflectanceRun = new List<Run>();
        /// <summary>
        /// Holds a summary adapter of the run just finished while AcceptAndContinue runs. ReRun and
        /// the start methods clear it afterwards.
        /// </summary>
        private BindingList<RunSummaryAdapter> TemporaryRun = new BindingList<RunSummaryAdapter>();
        private REFL REFLTest;
        /// <summary>
        /// Sound card shared with REFLTest. ClearAll and form closing close it, and UpdateStimulus
        /// reopens it.
        /// </summary>
        private Audio.SoundCard s;
        /// <summary>
        /// Stimulus of the latest run. The save methods overwrite it with a peak-normalized copy,
        /// and that copy is what DrawGraphsStimulus then plots.
        /// </summary>
        private float[] stim;
        /// <summary>
        /// One stimulus per LST row, captured from the first run of each pair. MultiSave writes row
        /// m from stims[m].
        /// </summary>
        private float[][] stims;
        /// <summary>
        /// Raw recording that REFLTest.RunREFLECTANCE returns for one sweep-set attempt.
        /// </summary>
        private float[] inArr;
        /// <summary>
        /// Arrays built after every attempt for plotting: the stimulus, the sweep sum, the sweep
        /// difference, the dB spectra of those two, and phase rows. WorkCompleted redraws the plots
        /// from the last set built.
        /// </summary>
        private float[][] currentdata;
        /// <summary>
        /// Set when Run or calibration starts and again when saving. The difference between the two
        /// is reported and written to the DAT log as the test time.
        /// </summary>
        private DateTime StartTime;
        private DateTime EndTime;
        private TimeSpan Elapsed;
	
		/// <summary>
		/// Thevenin results read from the text files the external tools write, three rows each.
		/// DrawGraphsThevenins plots row 1 of every set as magnitude and row 2 of the z sets as
		/// phase.
		/// </summary>
		private double[][] p01 = new double[3][];
        private double[][] p02 = new double[3][];
        private double[][] z01 = new double[3][];
        private double[][] z02 = new double[3][];
        /// <summary>
        /// One value per sweep-set attempt, written to the DAT log. Cleared when Run or a
        /// calibration starts.
        /// </summary>
        private List<float> SweepDiff = new List<float>();
        /// <summary>
        /// Parallel to SweepDiff: FillSweepSummary appends to both at once, so entry n of each list
        /// belongs to the same attempt when WriteFile pairs them.
        /// </summary>
        private List<float> SweepSNR = new List<float>();
        /// <summary>
        /// Rows of the chosen LST file after rows with unknown stimulus names are removed. Row k is
        /// measured by runs 2k and 2k+1.
        /// </summary>
        private List<LST> lst = new List<LST>();

        #endregion

        /// <summary>
        /// Builds the window, optionally registers audio devices, then copies Parameters into the
        /// text boxes and opens the sound card before the plots get their titles. If
        /// Parameters.Instance is still null at this point, the Update methods return early and the
        /// sound card is created further down instead.
        /// </summary>
        public Form1()
        {
            // Must run first, since every following call writes to the controls it creates.
            InitializeComponent();
            InitializeAudioDevice();
            UpdateReflMargin(false);
            UpdateStimulus();
            UpdateTestVariables();

            plotTime = zedTopLeft.GraphPane;
            plotTime.Title.Text = "Time-domain pressure";
            plotTime.XAxis.Title.Text = "time (ms)";
            plotTime.YAxis.Title.Text = "pressure (Pa)";
            plotTime.XAxis.MajorGrid.IsVisible = true;
            plotTime.YAxis.Scale.Align = AlignP.Inside;

            plotFreq = zedTopRight.GraphPane;
            plotFreq.Title.Text = "Frequency-domain pressure";
            plotFreq.XAxis.Title.Text = "frequency (kHz)";
            plotFreq.YAxis.Title.Text = "pressure (dB Pa/V)";
            plotFreq.XAxis.MajorGrid.IsVisible = true;
            plotFreq.YAxis.Scale.Align = AlignP.Inside;

            plotTHz = zedTHz.GraphPane;
            plotTHz.Title.Text = "Thevenin impedance";
            plotTHz.XAxis.Title.Text = "frequency (kHz)";
            plotTHz.YAxis.Title.Text = "magnitude (dB Ohm)";

            plotTHp = zedTHp.GraphPane;
            plotTHp.Title.Text = "Thevenin pressure";
            plotTHp.XAxis.Title.Text = "frequency (kHz)";
            plotTHp.YAxis.Title.Text = "magnitude (dB Pa/V)";

            plotStim = zedStim.GraphPane;
            plotStim.Title.Text = "Stimulus";
            plotStim.XAxis.Title.Text = "time (ms)";
            plotStim.YAxis.Title.Text = "amplitude";

            plotPhase = zedPhase.GraphPane;
            plotPhase.Title.Text = "Impedance phase";
            plotPhase.XAxis.Title.Text = "frequency (kHz)";
            plotPhase.YAxis.Title.Text = "phase";

 

            // Reached with s still null only when UpdateStimulus returned early for lack of
            // Parameters; otherwise the card already exists.
            if (s == null) s = new Audio.SoundCard();
            // UpdateStimulus compares this device index with s.nDevice, so the second
            // UpdateStimulus call below reopens the card on it if the two differ.
            Parameters.Instance.intSoundCard = s.ASIOdevice(s);

            UpdateStimulus();

            // REFLTest measures through the same SoundCard object that this form opens and closes.
            REFLTest = new REFL(s);
            progressSweeps.Visible = false;
            // Live plotting is on by default. Unchecking it skips the redraw after each attempt,
            // but WorkCompleted still draws the final state.
            chckBxPlotData.Checked = true;
        }

        //#####################################################################
        //   Additional initialization
        //#####################################################################

        private void InitializeAudioDevice()
        {
            // Answering No skips device registration entirely, and the constructor carries on with
            // whatever device Parameters already names.
            DialogResult resultasio = MessageBox.Show("Would you like to initialize Audio Devices?", "CREFL2 Initialization", MessageBoxButtons.YesNo);
            if (resultasio == DialogResult.No) return;

            var deviceIDs = new List<string>();
            var deviceNames = new List<string>();

            // Each device ID pattern pairs by position with the device name added just before it.
            deviceNames.Add("SoundMAX Integrated Digital High Definition Audio:");
            deviceIDs.Add("HDAUDIO*");
            deviceNames.Add("Echo3G:");
            deviceIDs.Add(@"PCI\VEN_1057&DEV_3410&SUBSYS_0100ECC0&REV_01*");

            // The paired lists are handed to a new InititializeAudioDB, which is not kept after
            // construction.
            new InititializeAudioDB(deviceIDs, deviceNames);
        }

        //#####################################################################
        //   LST function
        //#####################################################################

        private void LSTProcess()
        {
            // Lets the user pick an LST file from the working directory. If the file has usable
            // rows, the coming sequence switches to list mode. The list is looked up in the
            // current directory, which mnuOpen_Click may have changed.
            String directory = System.IO.Directory.GetCurrentDirectory();

            Form LSTDB = new FileListDB(directory, "*LST", @"Select LST file...");
            LSTDB.ShowDialog();
            LSTDB.Dispose();
            string filename = FileListDB.filename;
            // With no selection, bLST and lst stay as they were; StopProcess and MultiSave are
            // what reset them.
            if (filename == null) return;
            string lstfile = Path.Combine(directory, filename);

            lst = ReflectanceUtilities.toLST(lstfile);
            // Rows whose stimulus is missing from StimShortNames are left out.
            lst.RemoveAll(l => Array.IndexOf(Parameters.Instance.StimShortNames, l.stmfn) < 0);
            // The first row goes into Parameters now because REFLECTANCEProcess prepares the first
            // stimulus from Parameters; AcceptAndContinue loads the later rows.
            if (lst.Count > 0) {
                bLST = true;
                Parameters.Instance.Attenuation = lst[0].attn;
                Parameters.Instance.Sweeps = lst[0].reps;
                Parameters.Instance.SweepSets = lst[0].sets;
                Parameters.Instance.StimShortName = lst[0].stmfn;
                Parameters.Instance.StimInt = Array.IndexOf(Parameters.Instance.StimShortNames, lst[0].stmfn);
                UpdateStimName(Parameters.Instance.StimInt);
                UpdateStimulus();

                // Each row is measured twice, once per channel, so three rows give TotalRuns 6,
                // and stims gets one slot per row.
                Parameters.Instance.TotalRuns = lst.Count * 2;
                stims = new float[lst.Count][];
                for (int i = 0; i < lst.Count; i++) {
                    // Cached index of each row's stimulus. It is never -1, because unmatched rows
                    // were removed above.
                    lst[i].stmint = Array.IndexOf(Parameters.Instance.StimShortNames, lst[i].stmfn);
                }
            }
            // The confirmation text lists every kept row, or only the header when there are none.
            // Rows are numbered from 1 and filled into left-aligned columns of widths 8, 12, 8, 8
            // and 8 after one leading space.
            string A = "LST file stimulus conditions" + Environment.NewLine + Environment.NewLine +
                "Run Stimulus    reps   sets  attn" + Environment.NewLine;
            for (int k = 0; k < lst.Count; k++) {
                // Generate check string
                string B = string.Format(" {0,-8}{1,-12}{2,-8}{3,-8}{4,-8}" + "\n", k + 1, lst[k].stmfn, lst[k].reps,
                    lst[k].sets, lst[k].attn);
                A = A + B;
            }
            lblInfo.Text = A;
        }

        private void UpdateReflMargin(bool applyValue)
        {
            // Copies both artifact-rejection settings between the text boxes and Parameters: true
            // reads the boxes, false fills them. float.Parse uses the current culture and throws
            // on text that is not a number. That exception would surface from RunREFLECTANCE,
            // which applies the boxes at each run start.
            if (Parameters.Instance == null) return;

            if (applyValue) {
                Parameters.Instance.ReflectanceMargin = float.Parse(txtTest.Text);
                Parameters.Instance.HPFcutoff = float.Parse(txtHPF.Text);
            }
            else {
                txtTest.Text = Parameters.Instance.ReflectanceMargin.ToString();
                txtHPF.Text = Parameters.Instance.HPFcutoff.ToString();
            }
        }

        public void UpdateStimulus()
        {
            // Refreshes the stimulus label and makes sure the sound card is open on the device
            // Parameters names. It is called after every change to the stimulus settings, so it is
            // also the point where a closed card comes back.
            if (Parameters.Instance == null) return;

            string text = "Stimulus: " + Parameters.Instance.StimName + Environment.NewLine +
                          "Sweeps:   " + Parameters.Instance.Sweeps + Environment.NewLine +
                          "Sweep sets:   " + Parameters.Instance.SweepSets + Environment.NewLine +
                          "Attenuation:   " + Parameters.Instance.Attenuation + Environment.NewLine;
            lblStim.Text = text;


            // OPEN A SOUND CARD
            if (s == null) s = new Audio.SoundCard();
            // The card is opened only if it is closed, which is how it reopens after ClearAll
            // closed it, or if Options chose another device.
            if (!s.Open || s.nDevice != Parameters.Instance.intSoundCard) s.OpenSoundCard(Parameters.Instance.SampleRate, Parameters.Instance.intSoundCard);
            lblSoundCard.Text = "I/O device: " + s.name;

            // Shows the working directory, which mnuOpen_Click changes and into which the save
            // methods write.
            lblDir.Text = "Working Directory: " + Directory.GetCurrentDirectory();
            lblVerDate.Text = "Last update: 03-Oct-2016";
        }

        public void UpdateTestVariables()
        {
            // Shows the values now held in Parameters, so after btnTestApply_Click it reflects
            // what was actually parsed.
            if (Parameters.Instance == null) return;

            String lbl = "Current Test Variables:" + Environment.NewLine
                            + "   Reflectance margin = " + Parameters.Instance.ReflectanceMargin + " mPa" + Environment.NewLine
                            + "   HPF cutoff = " + Parameters.Instance.HPFcutoff + " Hz";
            lblTestVar.Text = lbl;
        }

        public void UpdateStimName(int StimInt)
        {
            // StimInt indexes the long and short name arrays together; an index outside them
            // throws.
            Parameters.Instance.StimName = Parameters.Instance.StimNames[StimInt];
            Parameters.Instance.StimShortName = Parameters.Instance.StimShortNames[StimInt];
        }

        private bool LoadSettingsFile()
        {
            // ClearAll, as written, always returns true. It also closes the sound card, which
            // stays closed until the next UpdateStimulus call.
            if (!ClearAll())
                return false;

            var fdlg = new OpenFileDialog();
            fdlg.Filter = "Settings File (*.settings)|*.settings";

            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                // Replaces the shared settings. The method returns false when the dialog is
                // cancelled, so callers such as DisplayOptions stop there.
                Parameters.LoadSettings(fdlg.FileName);
                Parameters.Instance.strSoundCard = s.GetName();
                return true;
            }

            return false;
        }

        private void FillSweepSummary(int turnCount)
        {
            // Adds one grid row per sweep-set attempt. turnCount is the 1-based set index, so with
            // 50 sweeps per set, turnCount 3 shows "101 - 150". A rejected attempt is retried with
            // the same index, so the same range can appear several times.
            Parameters p = Parameters.Instance;
            DataGridViewRow dr = new DataGridViewRow();
            dr.CreateCells(dgSweepSummary,
                CurrentRun.RunIndex,
                ((turnCount - 1) * p.Sweeps + 1).ToString() + " - " + (turnCount * p.Sweeps),
                p.StimNames[p.StimInt],
                p.Attenuation.ToString(),
                CurrentRun.CurrentCycle.IsAccepted ? "Accepted" : "Rejected",
                CurrentRun.CurrentCycle.GetSweepSNR().ToString("0.00"),
                CurrentRun.CurrentCycle.GetSweepDiff().ToString("0.00"));
            int rowIndex = dgSweepSummary.Rows.Add(dr);
            // Scrolls to the newest row so the latest attempt stays visible during a run.
            dgSweepSummary.FirstDisplayedScrollingRowIndex = rowIndex;
            // Rejected attempts get a red background.
            if (!CurrentRun.CurrentCycle.IsAccepted)
                dgSweepSummary.Rows[rowIndex].DefaultCellStyle.BackColor = Color.Red;

            SweepDiff.Add(CurrentRun.CurrentCycle.GetSweepDiff());
            SweepSNR.Add(CurrentRun.CurrentCycle.GetSweepSNR());
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // Starts a measurement. The per-attempt logs and the grid are emptied first so the DAT
            // log covers this run only.
            SweepDiff.Clear();
            SweepSNR.Clear();
            dgSweepSummary.Rows.Clear();

            // An LST file chosen here sets bLST and the first row's settings; without one, the
            // stored datacollection settings are used below.
            LSTProcess();

            bSave = true;
            bCheckFit = false;
            // Clearing bCalibrate keeps the pipe prompts out of a normal run.
            bCalibrate = false;
            btnCalibrate.Enabled = false;
            btnCheckFit.Enabled = false;
            menuStrip1.Enabled = false;
            ClearPlots();

            if (!bLST) {
                Parameters.Instance.Sweeps = Parameters.Instance.datacollection.Sweeps;
                Parameters.Instance.SweepSets = Parameters.Instance.datacollection.SweepSets;
                Parameters.Instance.Attenuation = Parameters.Instance.datacollection.Attenuation;
                Parameters.Instance.StimInt = Parameters.Instance.datacollection.StimInt;
                UpdateStimName(Parameters.Instance.StimInt);
                UpdateStimulus();
            }

            // A plain run is two runs, one per output channel.
            if (!bLST) Parameters.Instance.TotalRuns = 2;
            // A null CurrentRun makes RunREFLECTANCE start a new run rather than store one.
            CurrentRun = null;

            StartTime = DateTime.Now;

            // Returns only after the whole sequence has been measured, saved or stopped, because
            // each run calls the next through AcceptAndContinue.
            RunREFLECTANCE();
            TemporaryRun.Clear();
        }

        private void RunCalibration()
        {

            // Measures the calibration cavities with two runs per cavity. NumCavities 4 gives
            // TotalRuns 8, with prompts for pipes 2, 3 and 4 before runs 3, 5 and 7;
            // btnCalibrate_Click already asked for pipe 1.
            SweepDiff.Clear();
            SweepSNR.Clear();
            dgSweepSummary.Rows.Clear();
            bCheckFit = false;
            // List mode is turned off so LST rows cannot replace the calibration settings.
            bLST = false;
            lst.Clear();
            btnRun.Enabled = false;
            btnCheckFit.Enabled = false;
            btnCalibrate.Enabled = false;
            menuStrip1.Enabled = false;
            ClearPlots();
            // Filling the subject fields lets ValidateFields pass without user input.
            txtSubjectID.Text = "Calibrating";
            cmbEar.Text = "LEFT";

            Parameters.Instance.TotalRuns = 2 * Parameters.Instance.calibration.NumCavities;
            Parameters.Instance.Sweeps = Parameters.Instance.calibration.Sweeps;
            Parameters.Instance.SweepSets = Parameters.Instance.calibration.SweepSets;
            Parameters.Instance.Attenuation = Parameters.Instance.calibration.Attenuation;
            Parameters.Instance.StimInt = Parameters.Instance.calibration.StimInt;
            UpdateStimName(Parameters.Instance.StimInt);
            UpdateStimulus();
            CurrentRun = null;
            StartTime = DateTime.Now;

            RunREFLECTANCE();
            TemporaryRun.Clear();

        }

        private void RunCheckFit()
        {
            // Runs one run on channel 2 with the check-fit settings. With bSave false, the save
            // step writes no files, though RunREFLECTANCE still clears everything afterwards.
            dgSweepSummary.Rows.Clear();
            bSave = false; //disallow check fit to be saved
            bCheckFit = true;
            bLST = false;
            lst.Clear();
            btnRun.Enabled = false;
            btnCalibrate.Enabled = false;
            btnCheckFit.Enabled = false;
            menuStrip1.Enabled = false;
            ClearPlots();
            txtSubjectID.Text = "Check fit...";
            cmbEar.Text = "LEFT";

            // TotalRuns 1 makes the save step follow the first stored run.
            Parameters.Instance.TotalRuns = 1;
            Parameters.Instance.Sweeps = Parameters.Instance.checkfit.Sweeps;
            Parameters.Instance.SweepSets = Parameters.Instance.checkfit.SweepSets;
            Parameters.Instance.Attenuation = Parameters.Instance.checkfit.Attenuation;
            Parameters.Instance.StimInt = Parameters.Instance.checkfit.StimInt;
            UpdateStimName(Parameters.Instance.StimInt);
            UpdateStimulus();
            CurrentRun = null;

            RunREFLECTANCE();
            TemporaryRun.Clear();
        }

        private void RunREFLECTANCE()
        {

            // Dispatches the sequence. With no settings it asks for a settings file and returns,
            // so the action has to be started again. With all runs done it saves and resets;
            // otherwise it starts the next run.
            Parameters par = Parameters.Instance;
            if (par == null) {
                LoadSettingsFile();
                return;
            }

            // On invalid subject fields, the calibration and check-fit buttons and the menu that
            // the callers disabled are enabled again.
            if (!ValidateFields()) {
                btnCalibrate.Enabled = true;
                btnCheckFit.Enabled = true;
                menuStrip1.Enabled = true;
                return;
            }

            // For example, a plain run has TotalRuns 2, so the entry that follows the second
            // stored run saves.
            if (ReflectanceRun.Count >= par.TotalRuns) {
                //when all of the reflectance runs have been completed
                if (bLST) {
                    MultiSave();
                }
                else {
                    UniSave();
                    txtSubjectID.Text = null;
                }                               
                // stim now holds the peak-normalized copy if a save method ran, otherwise the last
                // raw stimulus.
                DrawGraphsStimulus(stim);
                // Empties ReflectanceRun for the next sequence and closes the sound card, which
                // UpdateStimulus reopens at the next start.
                ClearAll();
                btnRun.Enabled = true;
                btnCalibrate.Enabled = true;
                btnCheckFit.Enabled = true;
                menuStrip1.Enabled = true;
                return;
            }

            btnRun.Enabled = false;
            // A stored CurrentRun is finished through AcceptAndContinue instead of being
            // overwritten.
            if (CurrentRun != null) {
                AcceptAndContinue();
                return;
            }
            else {
                // Applies whatever is in the artifact-rejection boxes before each new run.
                btnTestApply_Click(null, null);
                // Clearing bStop here means a Stop only ends the sequence it interrupted.
                bStop = false;

                //else if the Run is being started
                progressSweeps.Visible = true;
                progressSweeps.Minimum = 0;
                // Provisional range; ProgressChanged resets it in sweeps after the first attempt.
                progressSweeps.Maximum = par.SweepSets;
                progressSweeps.Value = 0;

                REFLECTANCEProcess();
            }

        }

        private void REFLECTANCEProcess()
        {
            // Measures one run synchronously. RunIndex is 1-based, one more than the number of
            // stored runs.
            CurrentRun = new Run(ReflectanceRun.Count + 1);

            if (bCheckFit) {
                REFLTest.channel = 2;
            }
            else {
                // Alternates channels: stored count 0 gives channel 1, count 1 gives channel 0,
                // and so on, so each pair of runs covers both channels.
                REFLTest.channel = (1 + ReflectanceRun.Count) % 2;
            }

            // Prepared from the current Parameters, which AcceptAndContinue has already set for
            // the next LST row.
            stim = REFLTest.PrepareStim();
            // Only the first run of each pair stores its stimulus; stored count 4, for example,
            // fills stims[2], the slot of LST row 2.
            if (bLST && ReflectanceRun.Count % 2 == 0)
                stims[ReflectanceRun.Count / 2] = stim;
            CurrentRun.stim = stim;

            // RepeatCycle comes from the run's own parameters, and i is the set index passed to
            // CreateSweep.
            for (int i = 0; i < CurrentRun.runParam.RepeatCycle; i++)
            {
                // Stop is checked before each new set; inside the retry loop it is checked after
                // each attempt.
                if (bStop) { break; }

                bool isRejected;

                // A rejected sweep set is measured again under the same index i, so RepeatCycle
                // counts accepted sets only. The loop ends on acceptance or on Stop.
                do
                {
                    inArr = null;
                    REFLTest.RunREFLECTANCE(out inArr);
                    // Adds the attempt to set i; the run's CurrentCycle then carries the
                    // accept-or-reject decision.
                    CurrentRun.CreateSweep(inArr, i);

                    if (currentdata != null) { currentdata = null; }

                    if (!CurrentRun.CurrentCycle.IsAccepted) {
                        isRejected = true;
                    }
                    else {
                        // Only an accepted attempt is committed to the run.
                        CurrentRun.AcceptCycle();
                        isRejected = false;
                    }

                    // Rebuilt for every attempt, rejected ones included, so the plots always show
                    // the latest attempt.
                    currentdata = new float[7][];
                    currentdata[0] = stim;
                    currentdata[1] = CurrentRun.GetSweepSum();
                    currentdata[2] = CurrentRun.GetSweepDif();
                    currentdata[3] = ReflectanceUtilities.absTodB(ReflectanceUtilities.GetFFT(currentdata[1]));
                    currentdata[4] = ReflectanceUtilities.absTodB(ReflectanceUtilities.GetFFT(currentdata[2]));
                    currentdata[5] = ReflectanceUtilities.GetPhase(currentdata[1]);
                    currentdata[6] = ReflectanceUtilities.GetPhase(currentdata[1]);

                    // Plots, logs and yields to the UI after each attempt; this is where a Stop
                    // click gets handled.
                    ProgressChanged(i);

                } while (isRejected && !bStop);
            }
            // Called after a normal end and after Stop alike.
            WorkCompleted();
        }
        private void ProgressChanged(int i)
        {
            // Processes pending clicks and painting while the measurement loop holds the UI
            // thread; a Stop click runs StopProcess from inside this call.
            Application.DoEvents();
            if (chckBxPlotData.Checked) {
                DrawGraphs(currentdata);
            }
            FillSweepSummary(i + 1);
            // The range is counted in sweeps: with RepeatCycle 10 and 50 sweeps, the maximum is
            // 500 and the value is 150 after set index 2. A retried set leaves the value
            // unchanged.
            progressSweeps.Maximum = CurrentRun.runParam.RepeatCycle * Parameters.Instance.Sweeps;
            progressSweeps.Value = (i + 1) * Parameters.Instance.Sweeps;
        }

        private void WorkCompleted()
        {
            // Stops the audio and closes the run, redraws the last attempt even when live plotting
            // is off, then hands over to ReRun.
            REFLTest.StopAll();
            CurrentRun.EndRun();
            DrawGraphs(currentdata);
            progressSweeps.Value = progressSweeps.Maximum;
            if (ReflectanceRun.Count >= 0) ReRun();
            else {
                bStop = false;
                TemporaryRun.Add(new RunSummaryAdapter(CurrentRun));
            }
        }

        private void ReRun()
        {
            // Without Stop, the run is stored and the next one is started inside
            // AcceptAndContinue, so this call returns only when the sequence ends. After Stop,
            // only the Run button needs re-enabling, since StopProcess did the rest.
            if (!bStop) {
                TemporaryRun.Add(new RunSummaryAdapter(CurrentRun));
                AcceptAndContinue();
                TemporaryRun.Clear();
            }
            else {
                btnRun.Enabled = true;
            }
        }

        private void AcceptAndContinue()
        {
            // Count here excludes CurrentRun. An odd Count means the run just finished completes a
            // pair, and the upper bound skips the last pair. With TotalRuns 6, Count 1 asks for
            // pipe 2, Count 3 asks for pipe 3, and Count 5 asks nothing.
            if (bCalibrate && ReflectanceRun.Count % 2 == 1 && ReflectanceRun.Count < Parameters.Instance.TotalRuns - 1) {
                int numP = (ReflectanceRun.Count - 1) / 2 + 2;
                lblInfo.Text = "Pipe # " + numP;
                DialogResult rsltA = MessageBox.Show("Place probe in pipe # " + numP, "Pipe # " + numP, MessageBoxButtons.OKCancel);
                // Cancel stops the sequence before the finished run is stored.
                if (rsltA == DialogResult.Cancel) {
                    StopProcess();
                    return;
                }
            }

            // in case of LST, reset parameters for the next run
            int lstCount = ReflectanceRun.Count;
            // The same parity rule applies for LST: Count 1 loads row 1 and Count 3 loads row 2,
            // so each row is in Parameters before its first run prepares the stimulus.
            if (bLST && lstCount % 2 == 1 && lstCount < Parameters.Instance.TotalRuns - 1) {
                int k = (lstCount + 1) / 2;
                Parameters.Instance.Attenuation = lst[k].attn;
                Parameters.Instance.Sweeps = lst[k].reps;
                Parameters.Instance.SweepSets = lst[k].sets;
                Parameters.Instance.StimInt = lst[k].stmint;
                UpdateStimName(Parameters.Instance.StimInt);
                UpdateStimulus();
            }

            if (CurrentRun != null) {
                ReflectanceRun.Add(CurrentRun);
                CurrentRun.ClearSweepBuffers();
            }
            // With CurrentRun null, RunREFLECTANCE either starts the next run or saves.
            CurrentRun = null;

            RunREFLECTANCE();
        }

        private bool ValidateFields()
        {
            // Checks the subject ID, then the ear; whitespace-only text counts as empty. The
            // thrown exception only carries the message to the single catch, which shows it and
            // returns false after the Subject Data tab has been selected.
            try {
                if (string.IsNullOrEmpty(txtSubjectID.Text.Trim()))
                {
                    tabControl1.SelectTab("tabSubjectData");
                    throw new Exception("Please Provide Subject ID");
                }
                if (string.IsNullOrEmpty(cmbEar.Text.Trim()))
                {
                    tabControl1.SelectTab("tabSubjectData");
                    throw new Exception("Please select Ear");
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        private void DrawGraphs(float[][] datalist)
        {
            // Redraws the live panes. Curves tagged "true" in any letter case survive; everything
            // else is replaced by this attempt's four curves.
            CurveList gpcurvpTime = new CurveList();
            CurveList gpcurvpFreq = new CurveList();

            foreach (var curve in plotTime.CurveList) {
                if (curve.Tag != null && curve.Tag.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase))
                    gpcurvpTime.Add(curve);
            }

            foreach (var curve in plotFreq.CurveList) {
                if (curve.Tag != null && curve.Tag.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase))
                    gpcurvpFreq.Add(curve);
            }

            //remove all old curvelist of plotTime
            plotTime.CurveList.Clear();
            plotTime.CurveList.AddRange(gpcurvpTime);
            plotTime.YAxis.Title.Text = "pressure";

            //remove all old curvelist of plotFreq
            plotFreq.CurveList.Clear();
            plotFreq.CurveList.AddRange(gpcurvpFreq);
            plotFreq.YAxis.Title.Text = "pressure (dB)";

            // Get total time (in ms) and total Frequency (in kHz) for x-axis scaling
            double freqScale =  Parameters.Instance.SampleRate/ 2000.0/ datalist[3].Length;
            // Milliseconds per sample, about 0.0208 at 48000 Hz.
            double timeScale = 1000.0 / Parameters.Instance.SampleRate;

            Color color;
            // Red for the first run of a pair and blue for the second; the noise curves are gray.
            if (ReflectanceRun.Count % 2 == 0)
                color = Color.Red;
            else
                color = Color.Blue;          

            SetXY(plotTime, "", datalist[1], timeScale, color);         // the Differential waveform Signal
            SetXY(plotTime, "", datalist[2], timeScale, Color.Gray);    // the Noise differential waveform
            SetXY(plotFreq, "", datalist[3], freqScale, color);         // the Response waveform in the frequency domain
            SetXY(plotFreq, "", datalist[4], freqScale, Color.Gray);    // The Noise waveform in the frequercy domain	
          
            zedTopLeft.AxisChange();
            zedTopLeft.Invalidate();
            zedTopLeft.Refresh();
            zedTopRight.AxisChange();
            zedTopRight.Invalidate();
            zedTopRight.Refresh();
            // This fixed frequency range is set after the refresh, so it shows from the next
            // repaint.
            plotFreq.XAxis.Scale.Max = 24;
            plotFreq.XAxis.Scale.Min = 0.1;
        }

        private void DrawGraphsStimulus(float[] stimulus)
        {
            // Shows the last run's stimulus on the Stimulus tab, in ms, after carrying over the
            // tagged curves of plotTime.
            CurveList gpcurvpTime = new CurveList();

            foreach (var curve in plotTime.CurveList) {
                if (curve.Tag != null && curve.Tag.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase))
                    gpcurvpTime.Add(curve);
            }
            plotStim.CurveList.Clear();
            plotStim.CurveList.AddRange(gpcurvpTime);

            double timeScale = 1000.0 / Parameters.Instance.SampleRate;
            // Only samples with an index below Samples - 224 are plotted; with 2048 samples, that
            // is the first 1824.
            SetXY(plotStim, "", stimulus.Where((val, idx) => idx < Parameters.Instance.Samples - 224).ToArray(), timeScale, Color.Red);
            zedStim.AxisChange();
            zedStim.Invalidate();
            zedStim.Refresh();
        }

        private void DrawGraphsLoaded(MatLoadSave.csVAR dat, bool crefl_file)
        {
            // Clear out any old graphs.
            plotTime.CurveList.Clear();
            plotFreq.CurveList.Clear();

            // Crank up some variables, in use and out.

            int M = (int)dat.ncav * 2;
            int Ni;
            int L = (int)dat.npts;
            // Ni is the count of non-negative frequency bins, for example 1025 for 2048 points; it
            // sets the frequency step below.
            Ni = (L / 2) + 1;

            double[] dStim = new double[L];
            float[] sPrim = new float[L];
            double[][] dCal = new double[M][];
            float[][] sCal = new float[M][];
            float[][] sOut = new float[M][];
            float[][] sOut2 = new float[M][];
            double[][] dDif = new double[M][];
            float[][] sDif = new float[M][];
            float[][] sDif2 = new float[M][];
            float[][] sAbs = new float[M][];
            float[][] sAbs2 = new float[M][];

            dStim = dat.stim;
            sPrim = ReflectanceUtilities.cFFT(ReflectanceUtilities.DoublesToFloats(dStim));

            // Avoid 0/0 errors later.

            for (int i = 0; i < sPrim.Length; i++) {
                // Raising near-zero stimulus values to EPS keeps cdiv from dividing by zero.
                if (Math.Abs(sPrim[i]) < Audio.SigPro.EPS) { sPrim[i] = (float)Audio.SigPro.EPS; }
            }

            dCal = dat.cal;

            if (crefl_file) { dDif = dat.dif; }

            for (int k = 0; k < M; k++) {
                sCal[k] = ReflectanceUtilities.DoublesToFloats(dCal[k]);
                if (crefl_file) { sDif[k] = ReflectanceUtilities.DoublesToFloats(dDif[k]); }
                for (int l = 0; l < L; l++) {
                    // dat.scale is the factor the save methods stored: sampln times the card's
                    // scale.
                    sCal[k][l] = sCal[k][l] * (float)dat.scale;
                    if (crefl_file) { sDif[k][l] = sDif[k][l] * (float)dat.scale; }
                }
                sOut[k] = ReflectanceUtilities.cFFT(sCal[k]);

                if (crefl_file) { sOut2[k] = ReflectanceUtilities.cFFT(sDif[k]); }

                // Dividing by the stimulus spectrum gives the response per unit of stimulus.
                sOut[k] = ReflectanceUtilities.cdiv(sOut[k], sPrim);

                if (crefl_file) { sOut2[k] = ReflectanceUtilities.cdiv(sOut2[k], sPrim); }
            }

            // Scaling...
            for (int m = 0; m < M; m++) {
                for (int l = 0; l < L; l++) {
                    // Each bin is multiplied by da1sn·10^(attn/20)·2. For attn 20 the power of ten
                    // is 10, so the factor is 20·da1sn.
                    sOut[m][l] = sOut[m][l] * (float)(dat.da1sn * Math.Pow(10, dat.attn / 20) * 2);
                    if (crefl_file) { sOut2[m][l] = sOut2[m][l] * (float)(dat.da1sn * Math.Pow(10, dat.attn / 20) * 2); }
                }
                sAbs[m] = ReflectanceUtilities.cdB(sOut[m]);
                if (crefl_file) { sAbs2[m] = ReflectanceUtilities.cdB(sOut2[m]); }
            }

            // Now plot.

            double timeScale = 1000 / dat.rate;
            double freqScale = dat.rate / 2000 / Ni;

            // The colours repeat after six traces.
            Color[] color = { Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.Cyan, Color.Orange };

            for (int k = 0; k < M; k++) {
                int idx = k % 6;
                Color crv = color[idx];
                SetXY(plotTime, "", sCal[k], timeScale, crv);
                SetXY(plotFreq, "", sAbs[k], freqScale, crv);
                if (crefl_file) { SetXY(plotFreq, "", sAbs2[k], freqScale, Color.Gray); }
            }

            double freqMin = ReflectanceUtilities.GetMin(sAbs[1]);
            double freqMax = ReflectanceUtilities.GetMax(sAbs[1]);

            // The y range runs from -100 dB up to 5 dB above the peak of trace 1.
            plotFreq.YAxis.Scale.Min = -100;
            plotFreq.YAxis.Scale.Max = freqMax + 5;

            // The log axis type is not reset anywhere else in this class, so later live plots keep
            // it.
            plotFreq.XAxis.Type = AxisType.Log;

            zedTopLeft.AxisChange();
            zedTopLeft.Invalidate();
            zedTopLeft.Refresh();
            zedTopRight.AxisChange();
            zedTopRight.Invalidate();
            zedTopRight.Refresh();

        }
        private void DrawGraphsThevenins(double[][] ps01, double[][] ps02, double[][] zs01, double[][] zs02)
        {

            plotTHp.CurveList.Clear();
            plotTHz.CurveList.Clear();
            plotPhase.CurveList.Clear();

            float[][] p01dBtoPa = new float[3][];
            float[][] p02dBtoPa = new float[3][];
            float[][] z01dB = new float[3][];
            float[][] z02dB = new float[3][];

            // Converts the three rows of each set for plotting.
            for (int j = 0; j < 3; j++) {
                p01dBtoPa[j] = ReflectanceUtilities.DoublesToFloats(ps01[j]);
                p02dBtoPa[j] = ReflectanceUtilities.DoublesToFloats(ps02[j]);
                z01dB[j] = ReflectanceUtilities.DoublesToFloats(zs01[j]);
                z02dB[j] = ReflectanceUtilities.DoublesToFloats(zs02[j]);
            }

            double freqScale = 0.005857944837686112;

            // Set 01 is blue and set 02 is green on all three panes.
            SetXY(plotTHz, "", z01dB[1], freqScale, Color.Blue);
            SetXY(plotTHz, "", z02dB[1], freqScale, Color.Green);

            SetXY(plotTHp, "", p01dBtoPa[1], freqScale, Color.Blue);
            SetXY(plotTHp, "", p02dBtoPa[1], freqScale, Color.Green);

            SetXY(plotPhase, "", z01dB[2], freqScale, Color.Blue);
            SetXY(plotPhase, "", z02dB[2], freqScale, Color.Green);

            // Each y range comes from set 01 only, so set 02 values may fall outside the view.
            double thzMin = ReflectanceUtilities.GetMin(z01dB[1]);
            double thzMax = ReflectanceUtilities.GetMax(z01dB[1]);
            plotTHz.YAxis.Scale.Min = thzMin;
            plotTHz.YAxis.Scale.Max = thzMax;

            double phaseMin = ReflectanceUtilities.GetMin(z01dB[2]);
            double phaseMax = ReflectanceUtilities.GetMax(z01dB[2]);
            plotPhase.YAxis.Scale.Min = phaseMin;
            plotPhase.YAxis.Scale.Max = phaseMax;

            double thpMin = ReflectanceUtilities.GetMin(p01dBtoPa[1]);
            double thpMax = ReflectanceUtilities.GetMax(p01dBtoPa[1]);
            plotTHp.YAxis.Scale.Min = thpMin;
            plotTHp.YAxis.Scale.Max = thpMax;
            zedTHz.AxisChange();
            zedTHz.Invalidate();
            zedTHz.Refresh();
            zedTHp.AxisChange();
            zedTHp.Invalidate();
            zedTHp.Refresh();
            zedPhase.AxisChange();
            zedPhase.Invalidate();
            zedPhase.Refresh();
        }

        private void SetXY( GraphPane gp, string strcurve, float[] list, double xScale, Color col)
        {
            // Plots the list against index·xScale. The axis maximum is set from the last curve
            // added, so 1024 points at 0.02 give 20.48.
            PointPairList li = new PointPairList();
           
            for (int i = 0; i < list.Length; i++) {
                li.Add(i * xScale, list[i]);
            }
            gp.XAxis.Scale.Max = xScale * list.Length;
            gp.AddCurve(strcurve, li, col, SymbolType.None);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Releases the sound card when the window closes.
            s.CloseSoundCard();
        }

        #region SAVE FILES

        private void MultiSave()
        {
            // Writes one two-run file per LST row and then one DAT log for the whole list. Returns
            // without writing when bSave is false.
            if (!bSave) return;
            EndTime = DateTime.Now;
            Elapsed = EndTime.Subtract(StartTime);

            double sampln;
           
            double k = s.mpsn;
            dat.diam = .8;
            dat.mpsn = k;
            dat.nadc = 1;
            dat.ncav = 1;
            dat.npts = Parameters.Instance.Samples;
            dat.nsrc = 2;
            dat.rate = Parameters.Instance.SampleRate;
            dat.temp = 25;

            string DATfilename = Path.Combine(System.IO.Directory.GetCurrentDirectory(), REFLTest.genfn("D", "DAT"));
            string[] CALfn = new string[ReflectanceRun.Count / 2];

            // Row m uses runs 2m and 2m+1, and ReflectanceRun.Count / 2 is the row count.
            for (int m = 0; m < ReflectanceRun.Count / 2; m++) {
                double sweeps = lst[m].reps;
                // Per row, sampln = 1/(2·reps·SCALE_24BIT·mpsn), so doubling reps halves it.
                sampln = 1 / ((2.0 * sweeps) * Audio.ARSC.SCALE_24BIT * k);
                dat.adsn = s.adsn;
                dat.da1sn = s.da1sn;
                dat.da2sn = s.da2sn;
                dat.scale = sampln * s.scale;
                dat.attn = lst[m].attn;
                dat.reps = sweeps;
                dat.sets = lst[m].sets;
                stim = stims[m];
                stim = REFL.SetPeakLevel(stim, Audio.ARSC.SCALE_16BIT);
                dat.stim = ReflectanceUtilities.FloatsToDoubles(stim);
                dat.stmfn = lst[m].stmfn;
                dat.cal = new double[2][];
                dat.dif = new double[2][];

                for (int l = 0; l < 2; l++) {
                    int rnum = 2 * m + l;
                    // A run that cannot supply its averages leaves its slot null instead of
                    // stopping the save.
                    try {
                        dat.cal[l] = ReflectanceUtilities.FloatsToDoubles(ReflectanceRun[rnum].GetSweepSetAvg());
                        dat.dif[l] =
                            ReflectanceUtilities.FloatsToDoubles(ReflectanceRun[rnum].GetSweepSetDif());
                    }
                    catch (Exception) { }
                }


                string[] calfnx = { "P", "CALX" };
                dat.EMAV_CAL = 2 * 1;  //number of cavities. For the time being, it cannot be >2 using MultiSave
                string directory = System.IO.Directory.GetCurrentDirectory();


                string CALfilename = REFLTest.genfn(calfnx[0], calfnx[1]);
                CALfn[m] = CALfilename;
                // directory now holds the full file path, which the messages and Thevenins use.
                directory = directory + "\\" + CALfilename;

                try {
                    MatLoadSave.MatLoadSave.SaveCal(CALfilename, dat);
                }
                catch (Exception ex) {
                    MessageBox.Show("There was an error when creating the MAT-file: \n" + ex.ToString(), "MAT-File Creation Error!",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // On error, the remaining rows and the DAT log are skipped, and lst and bLST
                    // stay set.
                    return;
                }

                MessageBox.Show("Data saved as " + Environment.NewLine + directory, @"Data Saved ...");
                lblInfo.Text = "Data saved as " + Environment.NewLine + directory;
                // Runs the Thevenin step on every saved file; it blocks while the external tool
                // runs.
                Thevenins(directory);
            }
            MessageBox.Show("Start time: " + StartTime + Environment.NewLine +
                "End time: " + EndTime + Environment.NewLine
                + "Elapsed: " + Elapsed.TotalSeconds + " seconds");

            // Save the differential waveform as _DAT file...
            List<string> auxCom = new List<string>();
            // Header lines start with "; ", ahead of the SNR and difference columns that WriteFile
            // adds.
            auxCom.Add("; " + DATfilename);
            auxCom.Add("; Date=" + StartTime);
            auxCom.Add("; Subject ID=" + txtSubjectID.Text);
            auxCom.Add("; Ear=" + cmbEar.Text);
            auxCom.Add("; Calibration:");
            for (int m = 0; m < ReflectanceRun.Count / 2; m++)
            {
                auxCom.Add(string.Format(";    ({0}) {1}", m, CALfn[m]));
            }
            auxCom.Add("; Artifact rejection threshold=" + Parameters.Instance.ReflectanceMargin + " mPa");
            auxCom.Add("; Test time=" + Elapsed.TotalSeconds + " seconds");
            auxCom.Add("; Stimuli:");
            for (int m = 0; m < ReflectanceRun.Count / 2; m++)
            {
               auxCom.Add(string.Format(";    ({0}) stmfn={1}  attn={2}  reps={3}  sets={4}", m, lst[m].stmfn, lst[m].attn, lst[m].reps, lst[m].sets));
            }
            auxCom.Add("; ");
            auxCom.Add("; Trial#    SNR     Peak Diff");

            ReflectanceUtilities.WriteFile(DATfilename, SweepSNR, SweepDiff, auxCom);
            // List mode ends here.
            lst.Clear();
            bLST = false;
        }

        //uni-save (save one or two cavities as *.PRB)
        private void UniSave()
        {
            // Saves all runs of a plain run or a calibration in one file and writes the DAT log.
            if (!bSave) return;

            EndTime = DateTime.Now;

            double sampln;

            double k = s.mpsn;
            double sweeps = Parameters.Instance.Sweeps;

            // Same sampln rule as MultiSave, taken from the shared Sweeps.
            sampln = 1 / ((2.0 * sweeps) * Audio.ARSC.SCALE_24BIT * k);

            dat.adsn = s.adsn;
            dat.da1sn = s.da1sn;
            dat.da2sn = s.da2sn;
            dat.scale = sampln * s.scale;
            dat.attn = Parameters.Instance.Attenuation;
            dat.diam = .8;
            dat.mpsn = k;
            dat.nadc = 1;
            // Two runs per cavity, so six runs give ncav 3.
            dat.ncav = ReflectanceRun.Count / 2;
            dat.npts = Parameters.Instance.Samples;
            dat.nsrc = 2;
            dat.rate = Parameters.Instance.SampleRate;
            dat.reps = sweeps;
            dat.sets = Parameters.Instance.SweepSets;
            stim = REFL.SetPeakLevel(stim, Audio.ARSC.SCALE_16BIT);   // Normalize before storing
            dat.stim = ReflectanceUtilities.FloatsToDoubles(stim);
            dat.stmfn = Parameters.Instance.StimShortName;
            dat.temp = 25;

           
            // Create Groups
           
            dat.cal = new double[ReflectanceRun.Count][];
            dat.dif = new double[ReflectanceRun.Count][];

            for (int i = 0; i < ReflectanceRun.Count; i++)
            {
                try
                {
                    dat.cal[i] = ReflectanceUtilities.FloatsToDoubles(ReflectanceRun[i].GetSweepSetAvg());
                    dat.dif[i] = ReflectanceUtilities.FloatsToDoubles(ReflectanceRun[i].GetSweepSetDif());
                }
                catch (Exception)
                {
                }
            }

            // Save stimulus and calibration vectors to MAT-file
            string[] fnx = new string[2];

            // TotalRuns 2, whether a plain run or a one-cavity calibration, saves with the P/CALX
            // pair; more runs use C/PRBX. Thevenins later treats names containing "PRB"
            // differently.
            if (Parameters.Instance.TotalRuns == 2)
            {
                fnx[0] = "P";
                fnx[1] = "CALX";
                dat.EMAV_CAL = 2 * 1;  //number of cavities. For the time being, it cannot be >2 using MultiSave 
            }
            else
            {                   
                fnx[0] = "C";
                fnx[1] = "PRBX";
                dat.EMAV_CAL = 10 * 1;   // total sweeps
            }
          
            string directory = Directory.GetCurrentDirectory();
            string filename = REFLTest.genfn(fnx[0], fnx[1]);
            // The DAT name is generated now, before the MAT file is written.
            string DATfilename = Path.Combine(Directory.GetCurrentDirectory(), REFLTest.genfn("D", "DAT"));
            directory = directory +"\\"+ filename;            

            try {                     
                MatLoadSave.MatLoadSave.SaveCal(filename, dat);
            }
          
            catch (Exception ex) {
                MessageBox.Show("There was an error when creating the MAT-file: \n" + ex.ToString(), "MAT-File Creation Error!",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On error nothing else happens: no Thevenin step and no DAT log.
                return;
            }
            lblInfo.Text = "Data saved as " + Environment.NewLine + directory;
            MessageBox.Show("Data saved as " + Environment.NewLine + directory, @"Data Saved ...");
            // Thevenins receives the full path and chooses its tool from the file name.
            Thevenins(directory);

            // Elapsed is computed after saving but from the EndTime taken at entry, so it excludes
            // save time.
            Elapsed = EndTime.Subtract(StartTime);
            MessageBox.Show("Start time: " + StartTime + Environment.NewLine +
                "End time: " + EndTime + Environment.NewLine
                + "Elapsed: " + Elapsed.TotalSeconds + " seconds");

            List<string> auxCom = new List<string>();
            auxCom.Add("; " + DATfilename);
            auxCom.Add("; Date=" + StartTime);
            auxCom.Add("; Subject ID=" + txtSubjectID.Text);
            auxCom.Add("; Ear=" + cmbEar.Text);
            auxCom.Add("; Calibration=" + filename);
            auxCom.Add("; Artifact rejection threshold=" + Parameters.Instance.ReflectanceMargin + " mPa");
            auxCom.Add("; Test time=" + string.Format("{0}", Elapsed.TotalSeconds) + " seconds");
            auxCom.Add("; Stimulus:");
            auxCom.Add(string.Format(";     stmfn={0}  attn={1}  reps={2}  sets={3}", dat.stmfn, dat.attn, dat.reps, dat.sets));
            auxCom.Add("; ");
            auxCom.Add("; Trial#    SNR      Peak Diff"); // trialnumber, is, snr, peakdiff

            ReflectanceUtilities.WriteFile(DATfilename, SweepSNR, SweepDiff, auxCom);
        }

        #endregion

        #region MENU ITEM CLICKS

        private void signalOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DisplayOptions("SIGNAL");
        }

        private void soundCardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DisplayOptions("SoundCard");
        }

        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
    	{
            DisplayOptions("Calibration");
        }

        private void DisplayOptions(string opt)
        {
            // Settings must exist before any Options page opens; cancelling the file dialog
            // cancels the page.
            if (Parameters.Instance == null && !LoadSettingsFile())
                return;
            var optionsDialog = new Options(opt, s);
            optionsDialog.ShowDialog();
            // Reopens the sound card if the page changed the device.
            UpdateStimulus();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StopProcess();
        }

        private void StopProcess()
        {
            // Ends the sequence. The loop sees bStop after DoEvents returns, bSave false blocks
            // any save, and clearing ReflectanceRun makes the next start begin at run 1.
            bStop = true;
            bSave = false;
            lblInfo.Text = "You stopped the process!";
            ReflectanceRun.Clear();
            if (CurrentRun != null) {
                CurrentRun.EndRun();
                CurrentRun.ClearSweepBuffers();
            }
            TemporaryRun.Clear();
            btnCalibrate.Enabled = true;
            btnCheckFit.Enabled = true;
            btnRun.Enabled = true;
            menuStrip1.Enabled = true;
            // Clearing the subject ID forces a new entry, since ValidateFields rejects an empty
            // one.
            txtSubjectID.Text = null;
            lst.Clear();
            bLST = false;
        }

        private Run GetRunIndex(int index)
        {
            // Linear search that returns the first run with the given index, or null.
            Run run = null;
            foreach (Run r in ReflectanceRun) {
                if (r.RunIndex == index) {
                    run = r;
                    break;
                }
            }
            return run;
        }

        private bool ClearAll()
        {
            // Drops all stored runs and the current one, and closes the sound card; UpdateStimulus
            // reopens it because it sees the card closed. Always returns true. Plots and grid are
            // left as they are.
            ReflectanceRun.Clear();
            if (CurrentRun != null) {
                CurrentRun.EndRun();
                CurrentRun.ClearSweepBuffers();
                CurrentRun = null;
            }
            progressSweeps.Value = 0;
            s.CloseSoundCard();
            btnCalibrate.Enabled = true;
            btnCheckFit.Enabled = true;
            btnRun.Enabled = true;

            return true;
        }

        private void ClearPlots()
        {
            // Clears the live panes and the Thevenin magnitude panes; the stimulus and phase panes
            // keep their curves.
            plotTime.CurveList.Clear();
            plotFreq.CurveList.Clear();
            plotTHz.CurveList.Clear();
            plotTHp.CurveList.Clear();
            zedTopLeft.Refresh();
            zedTopRight.Refresh();
            zedTHz.Refresh();
            zedTHp.Refresh();
        }

        private void loadSettingsFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadSettingsFile();
        }

        private void creditsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox d = new AboutBox();
            d.ShowDialog();     
        }

        private void zedTopRight_MouseClick(object sender, MouseEventArgs e)
        {
            double x, y;

            // Shared by both top graphs. It converts the click position to the axis values of the
            // pane under it, chosen by control name.
            var zedGraphControl = sender as ZedGraphControl;
            if (zedGraphControl != null && zedGraphControl.Name == "zedTopRight") {
                plotFreq.ReverseTransform(new PointF(e.X, e.Y), out x, out y);
            }
            else if (zedGraphControl != null && zedGraphControl.Name == "zedTopLeft") {
                plotTime.ReverseTransform(new PointF(e.X, e.Y), out x, out y);
            }
        }

        private void btnCalibrate_Click(object sender, EventArgs e)
        {
            // The flags are set before the dialog so that RunCalibration measures with pipe
            // prompts on and saving enabled.
            bSave = true;
            bCheckFit = false;
            bCalibrate = true;
            int cMethod;
            Form CalibDB = new CalibrateDB();
            CalibDB.ShowDialog();
            // CalibMethod is a static value that the dialog leaves behind.
            cMethod = CalibrateDB.CalibMethod;
            int windowsBits;
            // 64-bit Windows is inferred from the existence of the x86 program folder; the result
            // only picks the stepper program's path.
            if (Directory.Exists(@"C:\Program Files (x86)"))
                windowsBits = 64;
            else
                windowsBits = 32;

            //calibration method: 1 = Stepper; 2 = Tube; 0 = cancelled
            if (cMethod == 2) {
                // The prompt for pipe 1 comes here; AcceptAndContinue asks for the following
                // pipes.
                lblInfo.Text = "Place probe in pipe # 1" + Environment.NewLine + "Calibrating using brass tubes";
                MessageBox.Show("Place probe in pipe # 1", "Calibrating using brass tubes" , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                RunCalibration();
            }
            else if (cMethod == 1) {
                // The stepper method only starts an external program; no measurement happens in
                // this form.
                lblInfo.Text = "Launching Stepper ...";
                MessageBox.Show("Launching Stepper ...", "Calibrating using Stepper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (windowsBits == 64)
                    Process.Start(@"C:\Program Files (x86)\QUAVOZA\ER10XStepper\StepperSigpro.exe");
                else if (windowsBits == 32)
                    Process.Start(@"C:\Program Files\QUAVOZA\ER10XStepper\StepperSigpro.exe");
                else
                    MessageBox.Show("Could not locate software for ER10X Stepper!", "NO ER10X Stepper Software!",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            else if (cMethod == 0) {
                lblInfo.Text = "You cancelled the calibration ...";
                MessageBox.Show("Calibration Cancelled!" , "Calibration Cancelled" , MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


        }



        #endregion

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            string filename = "";
            string direct;
            string curdir;
            bool crefl_file = false;

            openFD.FileName = "";
            openFD.Filter = "PRB|*.prb;*.PRB|PRBX|*.prbx;*.PRBX|CAL|*.cal;*.CAL|CALX|*.calx;*.CALX";
            // Cancelling shows a message and loads nothing.
            if (openFD.ShowDialog() == DialogResult.Cancel) {
                MessageBox.Show("Operation Cancelled");
                return;
            }

            filename = openFD.FileName;
            curdir = Directory.GetCurrentDirectory();


            // Splits on both separator kinds. The folder part becomes the working directory, so
            // the relative file name, the external Thevenin tools and their text outputs all
            // resolve there.
            string[] pathParts = filename.Split('\\', '/');
            string fname = pathParts[pathParts.Length - 1];

            direct = string.Join(Path.DirectorySeparatorChar.ToString(), pathParts, 0, pathParts.Length - 1);

            Directory.SetCurrentDirectory(direct);

            // CALX and PRBX files also carry difference records, which DrawGraphsLoaded then
            // reads.
            if (fname.Contains("CALX") || fname.Contains("PRBX")) { crefl_file = true; }

          dat = readFile(fname);

            DrawGraphsLoaded(dat, crefl_file);

            // Thevenins gets the full path.
            Thevenins(filename);

        }

        private void Thevenins(string DirectoryFilename)
        {
            string direct;
            string filename;
            int IndexL;

            bool thsSelected = false;

            // Expects a full path. The part before the last separator is passed as the folder for
            // the THS list.
            string[] pathParts = DirectoryFilename.Split('\\', '/');
            string fname = pathParts[pathParts.Length - 1];

            direct = string.Join(Path.DirectorySeparatorChar.ToString(), pathParts, 0, pathParts.Length - 1);

            // "PRB" also matches PRBX, so both go to TheveninSource; other names, such as CAL,
            // CALX or P files, go through TheveninLoad, which asks for a THS file.
            IndexL = fname.IndexOf("PRB");
            if (IndexL != -1) {
                TheveninSource(direct, fname);
                DrawGraphsThevenins(p01, p02, z01, z02);
                tabControl1.SelectTab("tabThevenins");
            }
            else {
                thsSelected = TheveninLoad(direct, fname);
                if (thsSelected) {
                    DrawGraphsThevenins(p01, p02, z01, z02);
                    tabControl1.SelectTab("tabThevenins");
                }
                else {
                    MessageBox.Show("THS file not selected", @"No THS files");
                }
            }

        }

        private void TheveninSource(string dir, string filename)
        {
            // Old outputs are deleted first so that a failed run cannot leave stale data to be
            // read; File.Delete does not throw when a file is missing.
            File.Delete("ps01.txt");
            File.Delete("ps02.txt");
            File.Delete("zs01.txt");
            File.Delete("zs02.txt");
            string args = " -w" + " \"" + filename + "\"";

            Process process = new Process();
            process.StartInfo.FileName = @"prbths.exe"; //Executable file here
            process.StartInfo.Arguments = args; // Parameter here if want to supplie the parameters
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start(); // start the process
            // Reading all standard output before WaitForExit keeps the child process from blocking
            // on a full pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Dispose();

            // Results come from the four text files that the tool writes in the working directory.
            p01 = ReflectanceUtilities.GetThevenins("ps01.txt");
            p02 = ReflectanceUtilities.GetThevenins("ps02.txt");
            z01 = ReflectanceUtilities.GetThevenins("zs01.txt");
            z02 = ReflectanceUtilities.GetThevenins("zs02.txt");

            MessageBox.Show(output, @"Calibration summary ...");
            lblInfo.Text = output;
        }

        private bool TheveninLoad(string dir, string thl)
        {
            // Follows the same pattern for a load file: delete the old outputs, ask for a THS file
            // in dir, then run calthl with the THS and load file names.
            File.Delete("pl01.txt");
            File.Delete("pl02.txt");
            File.Delete("zl01.txt");
            File.Delete("zl02.txt");
            string arg1;
            string thsfn;

            Form THSDB = new FileListDB(dir, "*THS", @"Select a THS file...");
            THSDB.ShowDialog();
            thsfn = FileListDB.filename;
            THSDB.Dispose();
            arg1 = " -w" + " \"" + thsfn + "\"";
            string args = arg1 + " \"" + thl + "\"";

            // Without a selection nothing runs, and false tells Thevenins to report it.
            if (thsfn != null) {
                Process process = new Process();
                process.StartInfo.FileName = @"calthl.exe"; //Executable file here
                process.StartInfo.Arguments = args; // Parameter here if want to supplie the parameters
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start(); // start the process
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Dispose();

                p01 = ReflectanceUtilities.GetThevenins("pl01.txt");
                p02 = ReflectanceUtilities.GetThevenins("pl02.txt");
                z01 = ReflectanceUtilities.GetThevenins("zl01.txt");
                z02 = ReflectanceUtilities.GetThevenins("zl02.txt");

                MessageBox.Show(output, @"Calibration summary ...");                
                lblInfo.Text = output;
                return true;
            }
            return false;
        }

        private MatLoadSave.csVAR readFile(string fn)
        {
            // Loads relative to the working directory that mnuOpen_Click has just set.
            return MatLoadSave.MatLoadSave.LoadPRBVariable(fn);
        }

        private void btnTestApply_Click(object sender, EventArgs e)
        {
            // Parses the boxes into Parameters, then updates the label; RunREFLECTANCE also calls
            // this with null arguments at each run start.
            UpdateReflMargin(true);
            UpdateTestVariables();
        }

        private void mnuQuit_Click(object sender, EventArgs e)
        {
            // ClearAll closes the card before Close, and FormClosing then closes it again.
            ClearAll();
            Close();
        }

        private void mnuClear_Click(object sender, EventArgs e)
        {
            // Resets the runs, live plots and grid; the settings and lst stay.
            ClearAll();
            ClearPlots();
            dgSweepSummary.Rows.Clear();

        }

        private void btnCheckFit_Click(object sender, EventArgs e)
        {
            RunCheckFit();
        }

    }
}
