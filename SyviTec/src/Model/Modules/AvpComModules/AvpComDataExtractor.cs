/*
 * Finds every copy of the tool and runs the subclass's command on each one. Progress goes from 0
 * to 20 for the search, and the remaining 80 is spread evenly over the copies.
 */
using System;
using System.Linq;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.AvpCom;
using SyviTec.Model.CommonUtilites.Logging;

namespace SyviTec.Model.Modules.AvpComModules
{
    public abstract class AvpComDataExtractor : Module
    {
        protected override void ExtractData(Action<int> setProgressValue)
        {
            setProgressValue(0);

            var avpComPaths = AvpComHelper.GetAvpComPaths().ToList();

            setProgressValue(20);

            if (!avpComPaths.Any())
            {
                Logger.WriteLog(@"The ""avp.com"" file is not found.");
            }
            else
            {
                decimal progressDistribution = 80m / avpComPaths.Count();
                decimal currentProgressPosition = 20;

                foreach (var avpComPath in avpComPaths)
                {
                    ExecuteAvpCommand(avpComPath);
                    // With three copies each step adds 80/3, about 26.67, so progress reads 47, 73
                    // and then 100; the decimal sum is rounded to 100 at the end.
                    setProgressValue(Convert.ToInt32(currentProgressPosition += progressDistribution));
                }
            }
        }

        protected abstract void ExecuteAvpCommand(string avpComFileName);
    }
}
