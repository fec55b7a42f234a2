/*
 * Holds the current run's settings: LST is one parsed stimulus-list line, and CurrentRunSetting
 * keeps static copies of values from the Parameters singleton.
 */
using System.Windows.Forms;

namespace CREFL2
{
    public class LST
    {
        public string stmfn { get; set; }
        public int stmint { get; set; }
        public int attn { get; set; }
        public int reps { get; set; }
        public int sets { get; set; }
    }
    public static class CurrentRunSetting
    {
        public static string StimName { get; set; }
        public static int SweepSets { get; set; }
        public static int TotalRuns { get; set; }

        /// <summary>
        /// Takes a snapshot, so later changes to Parameters are not seen until this runs again.
        /// </summary>
        public static void UpdateCurrentRunSetting()
        {
            StimName = Parameters.Instance.StimName;
            SweepSets = Parameters.Instance.SweepSets;
        }

    }
}
