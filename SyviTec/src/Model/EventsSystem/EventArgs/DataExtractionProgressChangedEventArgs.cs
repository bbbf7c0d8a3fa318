/*
 * Event data that holds a progress percentage, which the setter keeps within 0 to 100.
 */
using System;
using System.IO;

namespace SyviTec.Model.EventsSystem.EventArgs
{
    public class DataExtractionProgressChangedEventArgs : System.EventArgs
    {
        private int _progress;
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                // Both bounds are inclusive. Setting -1 or 101 throws and keeps the previous
                // value, which starts at 0.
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
    }
}
