using System;

namespace SyviTec.Model.CommonUtilites.Archiver
{
    /// <summary>
    /// Archive progress: Progress is a percent from 0 to 100, ActionHint names the current step.
    /// </summary>
    public class ProgressArgs : EventArgs
    {
        public ProgressArgs(int progress, string actionHint)
        {
            Progress = progress;
            ActionHint = actionHint;
        }

        public int Progress { get; private set; }

        public string ActionHint { get; private set; }
    }
}
