namespace CREFL2.View
{
    /// <summary>
    /// Holds a finished run for the list of runs of the current session.
    /// </summary>
    internal class RunSummaryAdapter
    {
        private readonly Run run;

        public RunSummaryAdapter(Run run)
        {
            this.run = run;
        }
    }
}
