using System;

namespace SyviTec.Model.CommonUtilites.PercentPropertiesSupport
{
    public static class PercentPropertiesUtilites
    {
        public static bool ValidPercent(int value)
        {
            return value >= 0 && value <= 100;
        }

        public static void ThrowInvalidPercentPropertyValueException(string propertyName, int value)
        {
            throw new ArgumentOutOfRangeException(propertyName, value, "A percent value must be between 0 and 100.");
        }
    }
}
