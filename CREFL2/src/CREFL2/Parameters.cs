/*
 * Holds the program's settings in one shared Parameters object, read from and written to an XML
 * settings file, and uses them to split, sum and score recorded sweeps. Parameters.Instance
 * applies built-in defaults on first use. LoadSettings can replace the shared object with one read
 * from disk, so code that kept the earlier object sees the old values until it reads Instance
 * again. Run sizes its buffers from Samples and SweepSets. For each recorded block, CreateSweep
 * builds a SweepCycle that splits the block into two alternating sweep groups, sums them and
 * scores the cycle, and AcceptCycle stores the cycle and adds its sums to the run's running
 * totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace CREFL2
{
    /// <summary>
    /// XmlSerializer writes the public fields and public read-write properties of this class,
    /// including the three mode groups and both stimulus name arrays, so adding a public member
    /// changes the settings file format.
    /// </summary>
    [XmlRoot]
    public sealed class Parameters
    {
        /// <summary>
        /// Settings for ordinary data collection. LoadDefaultSettings copies its Sweeps, SweepSets,
        /// Attenuation and StimInt into the top-level properties that Run and SweepCycle read.
        /// </summary>
        public class DataCollection
        {
            [XmlAttribute]
            public int Attenuation { get; set; }

            [XmlAttribute]
            public int Sweeps { get; set; }

            [XmlAttribute]
            public int SweepSets { get; set; }

            [XmlAttribute]
            public int StimInt { get; set; }

            [XmlAttribute]
            public string StimName { get; set; }

            [XmlAttribute]
            public string StimShortName { get; set; }
        }

        /// <summary>
        /// Calibration settings, stored as XML attributes like the other two groups, with
        /// NumCavities as the one extra value (default 5).
        /// </summary>
        public class Calibration
        {
            [XmlAttribute]
            public int Attenuation { get; set; }

            [XmlAttribute]
            public int Sweeps { get; set; }

            [XmlAttribute]
            public int SweepSets { get; set; }

            [XmlAttribute]
            public int StimInt { get; set; }

            [XmlAttribute]
            public string StimName { get; set; }

            [XmlAttribute]
            public string StimShortName { get; set; }

            [XmlAttribute]
            public int NumCavities { get; set; }
        }

        /// <summary>
        /// Check-fit settings; the defaults use stimulus index 1 with 2 sweeps and 256 sweep sets.
        /// </summary>
        public class CheckFit
        {
            [XmlAttribute]
            public int Attenuation { get; set; }

            [XmlAttribute]
            public int Sweeps { get; set; }

            [XmlAttribute]
            public int SweepSets { get; set; }

            [XmlAttribute]
            public int StimInt { get; set; }

            [XmlAttribute]
            public string StimName { get; set; }

            [XmlAttribute]
            public string StimShortName { get; set; }
        }

        /// <summary>
        /// Created here so LoadDefaultSettings can assign into the groups without null checks.
        /// </summary>
        public DataCollection datacollection = new DataCollection();
        public Calibration calibration = new Calibration();
        public CheckFit checkfit = new CheckFit();

        public string FileName;
        private string resfolder = "" ;
        public string[] StimNames;
        public string[] StimShortNames;

        private static bool Toggle = false;

        // a non static local Singleton pattern from now onwards .... Dt: 30-May-14
        private Parameters()
        {
        }

        public int TotalRuns { get; set; }

        /// <summary>
        /// The shared object, created when the class is first used; Load_Settings may replace it
        /// with a deserialized copy.
        /// </summary>
        private static Parameters _Instance = new Parameters();

        public static Parameters Instance
            {
            get
            {
                // An empty FileName means no settings have been applied yet. The getter then
                // applies built-in defaults instead of reading Default.settings, and points
                // FileName there so a later SaveSettings writes that file.
                if ( string.IsNullOrEmpty(_Instance.FileName))
                {
                    _Instance.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "Default.settings");
                    _Instance.LoadDefaultSettings();
                }
                return _Instance ;
            }
        }

        public static void LoadSettings(string fname)
        {
            _Instance.FileName = fname ;
            // Load_Settings returns false without touching FileName when the file does not exist,
            // so the defaults are later saved to the requested path. In its other failure cases
            // FileName becomes DefaultFile.settings.
            if (!_Instance.Load_Settings())
                _Instance.LoadDefaultSettings();
        }

        public static void SaveSettings()
        {
            _Instance.Save_Settings();
        }

        public double Latency { get; set; }

        public string strSoundCard { get; set; }

        public List<string> strSoundCardList { get; set; }

        public int intSoundCard { get; set; }

        public int Sweeps { get; set; }

        public int SweepSets { get; set; }

        public int SampleRate { get; set; }

        public int Samples { get; set; }

        public int Attenuation { get; set; }

        public float ReflectanceMargin { get; set; }

        public float SweepDiff_Previous { get; set; }

        public float HPFcutoff { get; set; }

        public int StimInt { get; set; }

        public string StimName { get; set; }

        public string StimShortName { get; set; }

        /// <summary>
        /// Ignores index and returns a new RunParam whose frequency, level and duration are zero.
        /// RepeatCycle, the value Run reads from it, comes from the shared settings.
        /// </summary>
        public RunParam GetRunParamAt(int index)
        {
            return new RunParam();
        }
        
        public int Cycles
        {
            get
            {
                // Reads the shared object rather than this one, so the value follows whatever
                // LoadSettings last installed.
                return _Instance.SweepSets ;    
            }
        }

        public string ResultFolder
        {
            get
            {
                return resfolder;
            }

            set
            {
                // Stored trimmed; assigning null throws NullReferenceException.
                resfolder = value.ToString().Trim();
            }
        }

        public int MLNStimF1 {get; set;}

        public int MLNStimF2 { get; set; }

        public int MLNStimdL { get; set; }

        /// <summary>
        /// Overwrites FileName with the XML form of this object. A failure such as a bad path is
        /// shown in a message box instead of being thrown, and the writer is closed in every case.
        /// </summary>
        void Save_Settings()
        {
            StreamWriter strmWriter = null;
            XmlSerializer xmlSerializer = null;

            try
            {
                xmlSerializer = new XmlSerializer(typeof(Parameters));
                strmWriter = new StreamWriter(this.FileName, false);
                xmlSerializer.Serialize(strmWriter, this);
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
            finally
            {
                if (strmWriter != null)
                    strmWriter.Close();
            }
        }

        /// <summary>
        /// Works on the shared _Instance, not on this, so a call made on the old object during
        /// loading still changes the current one. StimInt must already be 0, 1 or 2, because it
        /// indexes StimNames before the end of this method resets it to the data-collection value.
        /// </summary>
        private void LoadDefaultSettings()
        {
            _Instance.SampleRate = 48000;
            _Instance.Samples = 8192;
            _Instance.ReflectanceMargin = 100f;
            _Instance.SweepDiff_Previous = 0;
            _Instance.HPFcutoff = 150;

            _Instance.StimNames = new string[]{ "Broadband NOISE", "Frequency-swept CHIRP", "Multi-level NOISE" };
            _Instance.StimShortNames = new string[] { "~bbn", "~lsw", "mln" };
            _Instance.StimName = _Instance.StimNames[_Instance.StimInt];
            _Instance.StimShortName = _Instance.StimShortNames[_Instance.StimInt];

            _Instance.intSoundCard = 0;

            _Instance.MLNStimF1 = 1500;
            _Instance.MLNStimF2 = 3000;
            _Instance.MLNStimdL = -20;

            // Default values ...
            _Instance.datacollection.Attenuation = 20;
            _Instance.datacollection.Sweeps = 4;
            _Instance.datacollection.SweepSets = 2;
            _Instance.datacollection.StimInt = 0; // Broad-band noise
            _Instance.datacollection.StimName = _Instance.StimNames[_Instance.datacollection.StimInt];
            _Instance.datacollection.StimShortName = _Instance.StimShortNames[_Instance.datacollection.StimInt];

            _Instance.calibration.Attenuation = 30;
            _Instance.calibration.Sweeps = 8;
            _Instance.calibration.SweepSets = 2;
            _Instance.calibration.StimInt = 1; // Chirp
            _Instance.calibration.StimName = _Instance.StimNames[_Instance.calibration.StimInt];
            _Instance.calibration.StimShortName = _Instance.StimShortNames[_Instance.calibration.StimInt];
            _Instance.calibration.NumCavities = 5;

            _Instance.checkfit.Attenuation = 30;
            _Instance.checkfit.Sweeps = 2;
            _Instance.checkfit.SweepSets = 256;
            _Instance.checkfit.StimInt = 1; //Chirp
            _Instance.checkfit.StimName = _Instance.StimNames[_Instance.checkfit.StimInt];
            _Instance.checkfit.StimShortName = _Instance.StimShortNames[_Instance.checkfit.StimInt];

            // The acquisition code reads these top-level values, so they start as the
            // data-collection mode: Sweeps 4, SweepSets 2, Attenuation 20 and stimulus index 0.
            _Instance.Sweeps = _Instance.datacollection.Sweeps;
            _Instance.SweepSets = _Instance.datacollection.SweepSets;
            _Instance.Attenuation = _Instance.datacollection.Attenuation;
            _Instance.StimInt = _Instance.datacollection.StimInt;
        }

        /// <summary>
        /// Returns true only when the file exists and deserializes with nonzero Sweeps and
        /// SweepSets and a non-null StimName. A missing file returns false and leaves everything
        /// unchanged.
        /// </summary>
        bool Load_Settings()
        {
            XmlSerializer xmlSerializer = null;
            bool isLoaded = false;
            FileStream fs = null;
            try
            {
                xmlSerializer = new XmlSerializer(typeof(Parameters));
                FileInfo fi = new FileInfo(this.FileName);
                if (fi.Exists)
                {
                    fs = fi.OpenRead();
                    // Replaces the shared object while this method keeps running on the old one,
                    // which is why FileName is copied across from this further down.
                    _Instance = (Parameters)xmlSerializer.Deserialize(fs);
                    // Zero Sweeps or SweepSets would give empty sweep groups or a run with no
                    // cycles, so such a file is replaced by defaults.
                    if (_Instance.Sweeps == 0 || _Instance.SweepSets == 0 || _Instance.StimName == null)
                    {
                        LoadDefaultSettings();
                        _Instance.FileName = "DefaultFile.settings";
                        return false;
                    }
                    isLoaded = true;
                    _Instance.FileName = this.FileName;
                }
            }
            catch (Exception exc)
            {
                // If deserialization threw, _Instance is still the old object, so the defaults are
                // applied to it.
                System.Windows.Forms.MessageBox.Show(exc.Message);
                LoadDefaultSettings();
                _Instance.FileName = "DefaultFile.settings";
                return false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return isLoaded;
        }

    }

    /// <summary>
    /// Per-run stimulus values; only the constructor touches the three fields.
    /// </summary>
    public sealed class RunParam
    {
        private int frequency;
        private int level;
        private double duration;

        public int RepeatCycle
        {
            get
            {
                // Two cycles per sweep set, so with the default SweepSets of 2 a run holds 4
                // cycles.
                return Parameters.Instance.Cycles * 2;
            }
        }

        public RunParam(int f, int l, double du)
        {

            frequency = f;
            level = l;
            duration = du;
        }

        public RunParam()
        {

        }
    }         

    /// <summary>
    /// Collects the accepted sweep cycles of one run and keeps two running totals across them. Call
    /// CreateSweep, then AcceptCycle to keep that cycle; at most RepeatCycle cycles fit.
    /// </summary>
    class Run
    {
        int _RunIndex;
        SweepCycle[] AllSweeps;
        public SweepCycle CurrentCycle;

        Parameters param;
        RunParam _runParam;
        int iTopIndex;

        /// <summary>
        /// SweepSetAvg1 and SweepSetAvg2 are running totals of the two sweep groups over all
        /// accepted cycles. SweepSetAvg and SweepSetDif are recomputed from them on request.
        /// </summary>
        float[] SweepSetAvg1;
        float[] SweepSetAvg2;
        float[] SweepSetAvg;
        float[] SweepSetDif;

        /// <summary>
        /// Half-sum and half-difference of the most recently accepted cycle only.
        /// </summary>
        float[] SweepSum;
        float[] SweepDif;

        public RunParam runParam  // read-only property!
        {
            get
            {
                return _runParam;
            }
        }


        public float[] stim
        {
            get;
            set ;
        }

        protected Run()
        {

        }

        /// <summary>
        /// index counts from 1, since it is passed on minus one. The buffers take Samples from the
        /// settings at this moment, and SweepCycle reads Samples again, so the two sizes match only
        /// while that setting is unchanged.
        /// </summary>
        public Run(int index)
        {
           
            param = Parameters.Instance;
            _runParam = param.GetRunParamAt(index - 1);

            AllSweeps = new SweepCycle[_runParam.RepeatCycle];

            SweepSetAvg1 = new float[param.Samples];
            SweepSetAvg2 = new float[param.Samples];
            SweepSetAvg = new float[param.Samples];
            SweepSetDif = new float[param.Samples];

            SweepSum = new float[param.Samples];
            SweepDif = new float[param.Samples];

            _RunIndex = index;

        }

        /// <summary>
        /// The new cycle is held only in CurrentCycle; it joins the run when AcceptCycle is called.
        /// </summary>
        public void CreateSweep(float[] data, int i)
        {
            CurrentCycle = new SweepCycle(data, i);
        }

        public void AcceptCycle()
        {
            // Stores before averaging and increments after, because CalculateAverage reads the
            // slot at iTopIndex. A call past RepeatCycle cycles throws IndexOutOfRangeException.
            AllSweeps[iTopIndex] = CurrentCycle;
            CalculateAverage();
            iTopIndex++;
        }

        /// <summary>
        /// Drops the stored cycles but keeps iTopIndex and the running totals. Length is therefore
        /// unchanged, and GetBigSweepAt returns null for the cleared slots.
        /// </summary>
        public void ClearSweepBuffers()
        {
            for (int i = 0; i < iTopIndex; i++)
            {
                AllSweeps[i] = null;
            }
        }

        /// <summary>
        /// Adds the group sums to the totals and overwrites SweepSum and SweepDif with this cycle's
        /// half-sum and half-difference. For group sums 3 and 1 at a sample, SweepSum is 2 and
        /// SweepDif is 1.
        /// </summary>
        void CalculateAverage()
        {
            float[] sum1 = AllSweeps[iTopIndex].GetSumArray1();
            float[] sum2 = AllSweeps[iTopIndex].GetSumArray2();

            for (int i = 0; i < param.Samples; i++)
            {
                this.SweepSetAvg1[i] += sum1[i];
                this.SweepSetAvg2[i] += sum2[i];
                SweepSum[i] = (sum1[i] + sum2[i]) / 2.0f;
                SweepDif[i] = (sum1[i] - sum2[i]) / 2.0f;
            }
        }

        public float[] GetSweepSum()
        {
            return SweepSum;
        }

        public float[] GetSweepDif()
        {
            return SweepDif;
        }

        /// <summary>
        /// Half-sum of the two totals. The totals are not divided by the cycle count, so the result
        /// grows with each accepted cycle.
        /// </summary>
        public float[] GetSweepSetAvg()
        {
            for (int i = 0; i < param.Samples; i++)
            {
                SweepSetAvg[i] = (SweepSetAvg1[i] + SweepSetAvg2[i]) / 2.0f;
            }
            return SweepSetAvg;
        }

        public float[] GetSweepSetDif()
        {
            for (int i = 0; i < param.Samples; i++)
            {
                SweepSetDif[i] = (SweepSetAvg1[i] - SweepSetAvg2[i]) / 2.0f;
            }
            return SweepSetDif;
        }


        /// <summary>
        /// Reads Instance again, picking up any object that LoadSettings has installed since the
        /// run began.
        /// </summary>
        public void EndRun()
        {
            param = Parameters.Instance;
        }

        public Parameters Param
        {
            get
            {
                return param;
            }
        }

        /// <summary>
        /// Root mean square of the first ilength values: [3, 4] with ilength 2 gives sqrt(25 / 2),
        /// about 3.54. An ilength of 0 gives NaN, and skipping zeros does not change the result.
        /// </summary>
        public double GetRms(float[] farr, int  ilength)
        {
            double value;
            double sum = 0;

            
            for (int i = 0; i < ilength; i++)
            {
                value = farr[i];
                if (value != 0)
                {
                    sum += value * value;
                }
            }
            return Math.Sqrt(sum / ilength);
        }    

        public int Length
        {
            get
            {
                return iTopIndex;
            }
        }

        public SweepCycle GetBigSweepAt(int i)
        {
            return AllSweeps[i];
        }

        public int RunIndex
        {
            get
            {
                return _RunIndex;
            }
        }
    }

    /// <summary>
    /// One recorded block, split into two alternating groups of sweeps, summed per group and judged
    /// by the difference between the groups.
    /// </summary>
    class SweepCycle
    {
            int _Index;
            private float[][] Arr1;
            private float[][] Arr2;
            private float[] SumArr1;
            private float[] SumArr2;

            private float SweepSNR;
            private float SweepDiff;

            private int iSweeps;
            private int iSampleLength;

            /// <summary>
            /// Cleared by GenerateStatistics when the cycle fails its check. Run does not read it,
            /// so callers decide what to do with a rejected cycle.
            /// </summary>
            private bool bAccepted = true;

            private double WaveToPascalSCALE;

            public SweepCycle(float[] data, int idx)
            {
            	// Scale factor fetched from Audio.SoundCard for each cycle and used to convert the
            	// peak difference.
            	this.WaveToPascalSCALE = Audio.SoundCard.GetWaveToPascalSCALE();
                _Index = idx;

                iSampleLength = Parameters.Instance.Samples;
                iSweeps = Parameters.Instance.Sweeps;

                // Sweeps / 2 uses integer division, so an odd Sweeps drops the last sweep and a
                // Sweeps of 1 gives empty groups.
                Arr1 = new float[iSweeps / 2][];
                Arr2 = new float[iSweeps / 2][];
                for (int i = 0; i < (iSweeps / 2); i++)
                {
                    Arr1[i] = new float[iSampleLength];
                    Arr2[i] = new float[iSampleLength];
                }

                int iStart;
                int iEnd;

                // Sweeps alternate in data: even-numbered ones go to Arr1 and odd-numbered ones to
                // Arr2. With Samples 8192 and Sweeps 4, Arr1 takes offsets 0 and 16384 and Arr2
                // takes 8192 and 24576, so data needs at least Sweeps times Samples values.
                for (int i = 0; i < (iSweeps / 2); i++)
                {
                    iStart = 2 * i * iSampleLength;
                    iEnd = (2 * i + 1) * iSampleLength;

                    Array.Copy(data,iStart, Arr1[i], 0, iSampleLength);
                    Array.Copy(data,iEnd, Arr2[i], 0, iSampleLength);
                }
                SumArr1 = GetSum(Arr1);
                SumArr2 = GetSum(Arr2);

                GenerateStatistics();
            }

            public float[] GetSumArray1()
            {
               return SumArr1;
            }

            public float[] GetSumArray2()
            {
                return SumArr2;
            }

            public float GetSweepSNR()
            {
                return SweepSNR;
            }

            public float GetSweepDiff()
            {
                return SweepDiff;
            }

        /// <summary>
        /// Adds the sweeps of one group sample by sample, dividing each value by 128 before adding
        /// it.
        /// </summary>
        private float[] GetSum(float[][] inArr)
        {
            float[] outArr = new float[iSampleLength];
            for (int i = 0; i < (iSweeps / 2); i++)
            {
                for (int j = 0; j < iSampleLength; j++)
                {
                    outArr[j] += inArr[i][j] / 128;
                }
            }
            return outArr;
        }

        private double GetRms(float[] farr)
        {
            double value;
            double sum = 0;

            
            for (int i = 0; i < farr.Length; i++)
            {
                value = farr[i];
                if (value != 0)
                {
                    sum += value * value;
                }
            }
            return Math.Sqrt(sum / farr.Length);
        }

        /// <summary>
        /// Largest absolute value. Starting from the signed first element still works, because a
        /// negative start is below any absolute value; an empty array throws.
        /// </summary>
        private double GetAbsPeak(float[] x)
        {
            double value;
            double topvalue = x[0];
            for (int i = 0; i < x.Length; i++)
            {
                value = Math.Abs(x[i]);
                if (value > topvalue)
                {
                    topvalue = value;
                }
            }
            return topvalue;
        }

        public bool IsAccepted
        {
            get
            {
                return bAccepted;
            }
        }

        /// <summary>
        /// Treats the half-sum of the groups as the common part and the half-difference as the part
        /// that differs. SNR is the ratio of their RMS values in decibels, so a common RMS ten
        /// times the difference gives 20 dB.
        /// </summary>
        private void GenerateStatistics()
        {

            float[] arcon = new float[iSampleLength];
            float[] aresp = new float[iSampleLength];

            for (int j = 0; j < iSampleLength; j++)
            {
                arcon[j] = (SumArr1[j] + SumArr2[j]) / 2.0f;
                aresp[j] = (SumArr1[j] - SumArr2[j]) / 2.0f;
            }

            double RMScon = GetRms(arcon);
            double RMSresp = GetRms(aresp);
            double respPeak = GetAbsPeak(aresp);

            // When RMSresp is 0 the ratio is infinite, or NaN when both RMS values are 0; the
            // check below rejects that cycle.
            SweepSNR = (float)(20 * Math.Log10(RMScon / RMSresp));
            SweepDiff = (float)((WaveToPascalSCALE / 2) * respPeak * 1000); // convert Volt to mVolt to Pascal!

            // With the default margin of 100, a scaled peak difference above 100 rejects the
            // cycle.
            if (SweepDiff > Parameters.Instance.ReflectanceMargin || RMSresp == 0)
            {
                bAccepted = false;
            }

            // Written to the shared settings for every constructed cycle, accepted or not.
            Parameters.Instance.SweepDiff_Previous = SweepDiff;
        }
    }

}
