/*
 * Writes each profile's task statistics from the tool straight into the module's log, with each
 * block headed by the profile name and a colon. The module sets its own log file name and base
 * directory.
 */
using System;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.Logging;

namespace SyviTec.Model.Modules.AvpComModules
{
    [Export(typeof(Module))]
    public class AvpComStatisticsCollector : AvpComDataCollectionForAllProfiles
    {
        protected override void ExtractDataForProfile(string avpComFileName, string profileName)
        {
            // Формируем аргументы командной строки для каждого профиля.
            string argumentsString = $@"{AvpComOption} {profileName}";
            // When no profiles were listed the name is empty, so the heading is just ":" and the
            // arguments end in a trailing space.
            CommandPromptUtils.SendProgramOutputToFile(avpComFileName, argumentsString, LogFilePath, $@"{profileName}:");

            Logger.WriteLog(@"File ""{0}"" executed with arguments ""{1}"".", avpComFileName, argumentsString);
        }

        protected override string AvpComOption => "STATISTICS";
        /// <summary>
        /// Переопределяем свойство, исключая автомаическое формирование пути к
        /// файлу 'LogFile_&lt;Computer name&gt;.txt'
        /// </summary>
        public override string LogFileName => $@"TaskStatistics_{Environment.MachineName}.txt";
        /// <summary>
        /// Функция задает наименование модуля
        /// </summary>
        public override string ModuleName => "Collecting the \"avp.com\" task statistics";

        protected override string BaseDirectory => "Avp Task Statistic";
    }
}
