/*
 * Loads the exported modules in priority order and runs the enabled ones in sequence on one
 * BackgroundWorker. A second worker then zips the temp folder into the report path. Extraction
 * completion starts archiving unless it was cancelled, and archive completion, or a cancelled
 * extraction, raises DataExtractionCompleted. Worker progress feeds CommonDataExtractionProgress
 * and DataExtractingStatusChanged, and per-module progress feeds CurrentModuleProgress. Errors
 * from modules and workers collect in one list, exposed as OccurredException. The constructor
 * creates the temp folders and the finalizer deletes them.
 */
#define LOGGING

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using SyviTec.IEF;
using SyviTec.Model.Exceptions;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.Archiver;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.PercentPropertiesSupport;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.EventsSystem.EventArgs;

namespace SyviTec.Model
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class MGsiApplication
    {
        /// <summary>
        /// This is the delay in milliseconds before each archive progress report, applied on the
        /// archive worker thread.
        /// </summary>
        private const int ThreadWaitTimeout = 100;
        private const int MaxCurrentActionLineLength = 80;

        /// <summary>
        /// It holds an OrderBy query, which is deferred, so each Any, Count or foreach here
        /// enumerates and sorts it again.
        /// </summary>
        private readonly IEnumerable<Module> _modules;
        private string _reportArchivePath;
        private int _createArchiveProgress;
        private string _currentActionName;
        private int _currentModuleProgress;
        private int _commonDataExtractionProgress;

        public ReadOnlyCollection<Module> AvailableModules
        {
            // Each read builds a new read-only list, but the Module objects in it are the live
            // ones.
            get { return new ReadOnlyCollection<Module>(_modules.ToList()); }
        }

        public MainApplicationConfiguration Configuration { get; set; }

        public string CurrentActionName
        {
            get
            {
                return _currentActionName;
            }
            private set
            {
                // Null or empty becomes string.Empty, and longer names are cut by TrimToSize to 80
                // characters.
                _currentActionName = !string.IsNullOrEmpty(value) ? value.TrimToSize(MaxCurrentActionLineLength) : string.Empty;
            }
        }

        public int CurrentModuleProgress
        {
            get { return _currentModuleProgress; }
            private set
            {
                // Only values accepted by ValidPercent are stored. Any other value is passed, with
                // the property name, to ThrowInvalidPercentPropertyValueException.
                if (PercentPropertiesUtilites.ValidPercent(value))
                    _currentModuleProgress = value;
                else
                    PercentPropertiesUtilites.ThrowInvalidPercentPropertyValueException("CurrentModuleProgress", value);
            }
        }
        
        // ReSharper disable once UnusedMember.Global
        public int CommonDataExtractionProgress
        {
            get { return _commonDataExtractionProgress; }
            private set
            {
                if (PercentPropertiesUtilites.ValidPercent(value))
                    _commonDataExtractionProgress = value;
                else
                    PercentPropertiesUtilites.ThrowInvalidPercentPropertyValueException("CommonDataExtractionProgress", value);
            }
        }

        public Exceptions.AggregateException OccurredException
        {
            get
            {
                // A new aggregate is built on each read over the current error list. Null means no
                // error was recorded since the last start.
                if (_exceptions.Any())
                    return new Exceptions.AggregateException(string.Empty, _exceptions);
                return null;
            }
        }

        private readonly object _syncRoot = new object();


        private BackgroundWorker _dataExtractionBgWorker = new BackgroundWorker();
        private BackgroundWorker _reportArchiveCreatingBgWorker = new BackgroundWorker();

        /// <summary>
        /// This list is filled by the module loop and by both completion handlers, and it is
        /// cleared at each start.
        /// </summary>
        private readonly List<Exception> _exceptions = new List<Exception>();

        public MGsiApplication()
        {
            _exceptions.Clear();
            MGsiEnvironment.CreateTempEnvironment();
            Logger.WriteLog("Temp environment for the Get System Information tool is created.");

            Configuration = new MainApplicationConfiguration(this);
            
            // Modules come from ExportSearcher and are sorted by Priority. This order decides both
            // the run order and the order in the log.
            _modules = new ExportSearcher<Module>().Search().OrderBy(module => module.Priority);

            // This call comes after _modules is assigned, and Configuration holds this instance.
            Configuration.SetModulesEnablePropertyFromConfigFile();

            LoggingLoadedModules();

            InitializeBackgroundWorkers();
        }

        ~MGsiApplication()
        {
            // The finalizer spins until neither worker is busy, then disposes them and deletes
            // both temp folders with their contents.
            while (IsExtractDataRunning)
            {
            }

            Logger.WriteLog("Erasing the temp environment for Get System Information...");
            _dataExtractionBgWorker.Dispose();
            _reportArchiveCreatingBgWorker.Dispose();
            MGsiEnvironment.RollBackTempEnvironment();
        }
        
        public void StartExtractData(string logsArchivePath)
        {
            // With no modules, nothing starts and DataExtractionCompleted is never raised. This
            // also keeps the per-module division in InnerExtractData from seeing zero.
            if (_modules.Any())
                TryExtractData(logsArchivePath);
        }

        public void StopExtractDataRequest()
        {
            // Only one worker gets the request, and extraction takes precedence. The log line is
            // written even when nothing is running.
            if (_dataExtractionBgWorker.IsBusy)
                _dataExtractionBgWorker.CancelAsync();
            else if (_reportArchiveCreatingBgWorker.IsBusy)
                _reportArchiveCreatingBgWorker.CancelAsync();

            Logger.WriteLog("Cancellation request received during data extraction.");
        }

        public bool IsExtractDataRunning
        {
            get
            {
                return (_dataExtractionBgWorker.IsBusy || _reportArchiveCreatingBgWorker.IsBusy);
            }
        }

        private void SubscribeModuleProgressListener(DataExtractionProgressChangedDelegate eventListener)
        {
            _modules.ToList().ForEach(module => module.DataExtractionProgressChanged += eventListener);
        }

        private void UnSubscribeModuleProgressListener(DataExtractionProgressChangedDelegate eventListener)
        {
            _modules.ToList().ForEach(module => module.DataExtractionProgressChanged -= eventListener);
        }

        private void CurrentModuleProgressChanged(object sender, DataExtractionProgressChangedEventArgs e)
        {
            CurrentModuleProgress = e.Progress;
        }

        /// <summary>
        /// The lock and the IsBusy check ignore a second start while extraction or archiving is
        /// running. Progress, the collected errors and the temp folders are reset before the
        /// worker starts.
        /// </summary>
        private void TryExtractData(string reportArchivePath)
        {
            lock (_syncRoot)
            {
                if (!IsExtractDataRunning)
                {
                    _reportArchivePath = reportArchivePath;
                    Logger.WriteLog("Enter to critical area...");
                    CurrentActionName = string.Empty;
                    CurrentModuleProgress = 0;
                    CommonDataExtractionProgress = 0;
                    _exceptions.Clear();
                    MGsiEnvironment.ClearTempEnvironment();
                    // RunWorkerAsync returns at once, and the work goes on in InnerExtractData on
                    // a worker thread.
                    _dataExtractionBgWorker.RunWorkerAsync();
                }
            }
        }

        private void InitializeBackgroundWorkers()
        {
            // Both workers share OnDataExtractingStatusChanged, so CommonDataExtractionProgress
            // shows the extraction percent first and then the archive percent.
            InitializeCancellableBgWorker(_dataExtractionBgWorker,
                                          InnerExtractData,
                                          OnDataExtractingStatusChanged,
                                          DataExtractingFinalize);

            InitializeCancellableBgWorker(_reportArchiveCreatingBgWorker,
                                          PackReportFilesToZipArchive,
                                          OnDataExtractingStatusChanged,
                                          CreatingReportArchiveFinalize);
        }

        private void InitializeCancellableBgWorker(BackgroundWorker bgWorker,
                                                   DoWorkEventHandler doWorkEventHandler,
                                                   ProgressChangedEventHandler progressChangedEventHandler,
                                                   RunWorkerCompletedEventHandler completedEventHandler)
        {
            bgWorker.DoWork += doWorkEventHandler;
            bgWorker.ProgressChanged += progressChangedEventHandler;
            bgWorker.RunWorkerCompleted += completedEventHandler;
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.WorkerReportsProgress = true;
        }

        private void InnerExtractData(object sender, DoWorkEventArgs e)
        {
            var tempPercent = 0m;
            // Each module's share of the overall progress is 100 divided by the module count. For
            // example, 4 modules give 25 each, so progress goes 0, 25, 50, 75, 100. A disabled
            // module's share is added when it is skipped.
            var percentagePerModule = 100m / _modules.Count();

            // Reporting 0 first resets listeners before any module runs.
            _dataExtractionBgWorker.ReportProgress(Convert.ToInt32(tempPercent));

            // The listener is attached on every run. It is removed in DataExtractingFinalize when
            // cancelled, or in CreatingReportArchiveFinalize otherwise.
            SubscribeModuleProgressListener(CurrentModuleProgressChanged);

            Logger.WriteLog("Data extracting started.");

            foreach (var module in _modules)
            {
                try
                {
                    if (!module.Enabled)
                    {
                        tempPercent += percentagePerModule;
                        // Floor truncates fractional shares, so 33.3 is reported as 33.
                        _dataExtractionBgWorker.ReportProgress((int)Math.Floor(tempPercent));
                        continue;
                    }

                    Logger.WriteLog(string.Format("Starting module: {0}", module.ModuleName));

                    CurrentActionName = module.ModuleName;
                    // Every module writes under TempPath, the folder that is later zipped into the
                    // report.
                    module.LogFileBasePath = MGsiCoreEnvironment.TempPath;
                    // This report, made before the module runs, lets listeners pick up the new
                    // CurrentActionName.
                    _dataExtractionBgWorker.ReportProgress((int)Math.Floor(tempPercent));

                    module.StartDataExtraction();

                    Logger.WriteLog(string.Format("Finished module: {0}", module.ModuleName));

                    tempPercent += percentagePerModule;
                    _dataExtractionBgWorker.ReportProgress((int)Math.Floor(tempPercent));

                    // Cancellation is checked only after a module finishes, so a running module
                    // always completes first.
                    if (_dataExtractionBgWorker.CancellationPending)
                    {
                        Logger.WriteLog("Data extracting canceled.");
                        e.Cancel = true;
                        return;
                    }
                }
                catch (Exception moduleException)
                {
                    // A failing module is recorded and the loop moves on. Its share is not added,
                    // so with 4 modules and one failure, progress ends at 75.
                    _exceptions.Add(moduleException);
                }
            }

            Logger.WriteLog("Data extracting finished.");
        }

        private void DataExtractingFinalize(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is set only by an exception that escaped the per-module catch.
            if (e.Error != null)
                _exceptions.Add(e.Error);

            // A cancelled run skips archiving, so CreatingReportArchiveFinalize never runs and the
            // listener must be detached here.
            if (e.Cancelled)
            {
                UnSubscribeModuleProgressListener(CurrentModuleProgressChanged);
                OnDataExtractionCompleted();
                return;
            }

            // The archive is built even when some modules failed. CreateReport throws if the temp
            // folder is missing.
            CreateReport();
        }

        public event EventHandler DataExtractingStatusChanged;
        private void OnDataExtractingStatusChanged(object sender, ProgressChangedEventArgs e)
        {
            CommonDataExtractionProgress = e.ProgressPercentage;

            // The delegate is copied first so an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            var extractingStatusChangedDelegate = DataExtractingStatusChanged;
            if (extractingStatusChangedDelegate != null)
                extractingStatusChangedDelegate(sender, e);
        }

        public event EventHandler DataExtractionCompleted;
        private void OnDataExtractionCompleted()
        {
            var dataExtractionCompletedDelegate = DataExtractionCompleted;
            if (dataExtractionCompletedDelegate != null)
                dataExtractionCompletedDelegate(this, EventArgs.Empty);
        }

        private void CreateReport()
        {
            if (!Directory.Exists(MGsiCoreEnvironment.TempPath))
                throw new DirectoryNotFoundException(string.Format("The \"{0}\" directory was not found.", MGsiCoreEnvironment.TempPath));

            // The service log is copied into the temp folder before archiving starts, so the
            // archive includes it.
            AddServiceLogToReport();

            _reportArchiveCreatingBgWorker.RunWorkerAsync();

            Logger.WriteLog(string.Format("Creating archived report started on path: {0}", _reportArchivePath));
        }

        public void PackReportFilesToZipArchive(object sender, DoWorkEventArgs e)
        {
            try
            {
                using (var zipCreator = new ZipCreator())
                {
                    // ZipCreator progress is forwarded through the archive worker's
                    // ReportProgress, which needs values from 0 to 100.
                    zipCreator.ProgressChanged += OnAddFilesToArchiveStatusChanged;
                    zipCreator.AddDirectory(MGsiCoreEnvironment.TempPath);

                    zipCreator.CompressToFile(_reportArchivePath);
                }
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with the target path. BackgroundWorker passes it to
                // CreatingReportArchiveFinalize as e.Error. This method does not read
                // CancellationPending.
                throw new CannotCreateArchiveException(
                    string.Format("Cannot create the \"{0}\" archive", _reportArchivePath), ex);
            }
        }

        private void OnAddFilesToArchiveStatusChanged(object sender, ProgressArgs e)
        {
            // The sleep runs on the worker thread that raised the event and slows each progress
            // step by 100 ms.
            Thread.Sleep(ThreadWaitTimeout);
            CurrentActionName = e.ActionHint;
            _reportArchiveCreatingBgWorker.ReportProgress(e.Progress);
        }

        private void CreatingReportArchiveFinalize(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Archive errors join the extraction errors, so OccurredException reports both.
                if (e.Error != null)
                    _exceptions.Add(e.Error);

                Logger.WriteLog("UnSubscribeModuleProgressListener start...");
                // Module listeners are detached here, after archiving ends, or when a cancelled
                // extraction completes.
                UnSubscribeModuleProgressListener(CurrentModuleProgressChanged);
                Logger.WriteLog("UnSubscribeModuleProgressListener completed.");

                Logger.WriteLog("Exit from critical area...");
                Logger.WriteLog("Raise OnDataExtractionCompleted()");
                // Listeners are notified only after the module listener is detached.
                OnDataExtractionCompleted();
            }
            catch (Exception ex)
            {
                // An exception here is logged and then rethrown from the completion handler.
                Logger.WriteError(ex.ToString());
                throw;
            }
        }

        private void LoggingLoadedModules()
        {
            if (_modules.Any())
            {
                Logger.WriteLog(string.Format("{0} application modules were loaded:", _modules.Count()));

                foreach (var module in _modules)
                {
                    Logger.WriteLine("ModuleName: \"{0}\" Enabled: {1} Priority:{2}", "Load module", 
                        module.ModuleName, module.Enabled, module.Priority.ToString("G"));                        
                }
            }
            else
            {
                Logger.WriteLog("Application modules not loaded.");
            }

            Logger.WriteSeparator();
        }


        /// <summary>
        /// Calls to this method compile only when LOGGING is defined, as it is at the top of this
        /// file.
        /// </summary>
        [Conditional("LOGGING")]
        private void AddServiceLogToReport()
        {
            var logName = Path.GetFileName(Logger.LogPath);

            if (logName != null)
            {
                var reportLogName = Path.Combine(MGsiCoreEnvironment.TempPath, logName);
                // File.Copy throws if the target exists. ClearTempEnvironment empties TempPath
                // before each run.
                File.Copy(Logger.LogPath, reportLogName);
            }
        }

    }
}
