/*
 * Runs the tool once for each profile it lists under the subclass's option. When the listing
 * reports the command as not valid, it runs the tool once with an empty profile name instead. An
 * empty log file left afterwards is removed. Subclasses supply the option and the work done for
 * each profile.
 */
using System;
using System.IO;
using SyviTec.Model.CommonUtilites.AvpCom;

namespace SyviTec.Model.Modules.AvpComModules
{
    public abstract class AvpComDataCollectionForAllProfiles : AvpComDataExtractor
    {
        protected override void ExecuteAvpCommand(string avpComFileName)
        {
            bool isValidCommand;

            var profilesCollection = AvpComHelper.GetAvailableProfilesForAvpCommand(avpComFileName, AvpComOption, out isValidCommand);
            if (isValidCommand)
            {
                foreach (var profile in profilesCollection)
                {
                    ExtractDataForProfile(avpComFileName, profile);
                }
            }
            // Если 'avp.com' устаревшей версии его пробуем выполнить без перечисления профилей.
            else
            { 
                ExtractDataForProfile(avpComFileName, String.Empty);
            }

            if (File.Exists(LogFilePath))
            {
                var fileInfo = new FileInfo(LogFilePath);

                // An empty log means nothing was collected, so the file is removed and, when set,
                // its base directory too. Directory.Delete fails if that directory still holds
                // other files.
                if (fileInfo.Length == 0)
                {
                    fileInfo.Delete();
                    if (!String.IsNullOrEmpty(LogFileBasePath))
                        Directory.Delete(LogFileBasePath);
                }
            }
        }

        protected abstract string AvpComOption { get; }

        protected abstract void ExtractDataForProfile(string avpComFileName, string profileName);
    }
}
