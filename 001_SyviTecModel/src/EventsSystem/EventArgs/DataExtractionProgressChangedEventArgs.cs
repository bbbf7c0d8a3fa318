using System;
using System.IO;

namespace SyviTec.Model.EventsSystem.EventArgs
{
    public class DataExtractionProgressChangedEventArgs : System.EventArgs
    {
        #region Properties

        private int _progress;
        public int Progress
        {
            get
            {
                return this._progress;
            }
            set
            {
                // Progress is a percentage; anything outside 0 to 100 throws instead of being
                // clamped.
                if (value >= 0 && value <= 100)
                {
                    _progress = value;
                }
                else
                {
                    throw new InvalidDataException("Progress value may be between 0 and 100.");
                }
            }
        }

        #endregion
    }
}
