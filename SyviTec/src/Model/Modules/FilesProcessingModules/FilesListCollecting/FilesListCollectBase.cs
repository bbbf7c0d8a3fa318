/*
 * Lists files rather than copying them: each matched path is appended as one line to LogFileName,
 * and the destination argument is ignored.
 */
using System;
using System.IO;


namespace SyviTec.Model.Modules.FilesProcessingModules.FilesListCollecting
{
    public abstract class FilesListCollectBase : FilesCollectionModuleBase
    {
        protected override void FilesCollectAction(string filePath, Object additionData)
        {
            File.AppendAllText(LogFileName, filePath + Environment.NewLine);
        }
    }
}
