/*
 * Runs the same console program from both program files folders and sends its output to
 * LogFileName. Progress is reported as 0 at the start, 50 after the first run and 100 after the
 * second.
 */
using System;
using System.IO;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;


namespace SyviTec.Model.Modules
{
    [Export(typeof(Module))]
    public class  KlnagchkOutputCollect : Module
    {
        public override string LogFileName
        {
            get 
            {
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format("klnagchk_{0}.txt", CommonConstants.ComputerName));
            }
        }

        public override string ModuleName
        {
            get { return "Collecting console output of \"klnagchk.exe\""; }
        }

        protected override void ExtractData(Action<int> setProgressValue)
        {
            setProgressValue(0);
            CommandPromptUtils.SendProgramOutputToFile(CommonConstants.ProgramFiles + KlnagchkPath, string.Empty, LogFileName);
            setProgressValue(50);
            CommandPromptUtils.SendProgramOutputToFile(CommonConstants.ProgramFilesX86 + KlnagchkPath, string.Empty, LogFileName);
            setProgressValue(100);
        }

        /// <summary>
        /// Joined to the folder by plain concatenation, so the relative path carries its own
        /// leading backslash. As a static field, it is set before any instance runs ExtractData.
        /// </summary>
        private static readonly string KlnagchkPath = @"\Kaspersky Lab\NetworkAgent\klnagchk.exe";
    }
}
