#define LOGGING

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using SyviTec.Model.CommonInterfaces;
using SyviTec.IEF;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.Archiver;
using SyviTec.Model.CommonUtilites.Effects.CPUPriority;
using SyviTec.Model.CommonUtilites.EnvironmentLevelSupport;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.PercentPropertiesSupport;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.EventsSystem.EventArgs;
using SyviTec.Model.Exceptions;

namespace SyviTec.Model
{
    /// <summary>
    /// Runs the modules on one background worker, then zips the temp folder on a second one; both
    /// feed the same progress handler.
    /// </summary>
    public class MGsiApplication
    {
        private readonly object _syncRoot = new object();

        private const int ThreadWaitTimeout = 100;
        private const int MaxCurrentActionLineLength = 80;
        private readonly IEnumerable<Module> _modules;

        private string _reportArchivePath;

        private int _createArchiveProgress;

        #region InitializeBackgroundWorkers

        private BackgroundWorker _dataExtractionBgWorker = new BackgroundWorker();
        private BackgroundWorker _reportArchiveCreatingBgWorker = new BackgroundWorker();

        #endregion

        #region Properties

        public ReadOnlyCollection<Module> AvailableModules
        {
            get
            {
                // A fresh read-only copy on each call, so callers cannot change the module
                // sequence.
                return new ReadOnlyCollection<Module>(_modules.ToList());
            }
        }

        public MainApplicationConfiguration Configuration
        {
            get; 
            set;
        }

        private string _currentActionName;
        public string CurrentActionName
        {

            get
            {
                return _currentActionName;
            }

            private set
            {
                // Null becomes empty, and long names are cut by TrimToSize to 79 characters.
                _currentActionName = !string.IsNullOrEmpty(value) ? value.TrimToSize(MaxCurrentActionLineLength) : string.Empty;
            }
        }

        private int _currentModuleProgress;
        public int CurrentModuleProgress
        {
            get
            {
                return _currentModuleProgress;
            }

            private set
            {
                // New value must be between 0 and 100
                if (PercentPropertiesUtilites.ValidPercent(value))
                    _currentModuleProgress = value;
                else
                {
                    PercentPropertiesUtilites.ThrowInvalidPercentPropertyValueException("CurrentModuleProgress", value);
                }
            }
        }

        private int _commonDataExtractionProgress;
        public int CommonDataExtractionProgress
        {
            get
            {
                return _commonDataExtractionProgress;
            }

            private set
            {
                // New value must be between 0 and 100
                if (PercentPropertiesUtilites.ValidPercent(value))
                    _commonDataExtractionProgress = value;
                else
                {
                    PercentPropertiesUtilites.ThrowInvalidPercentPropertyValueException("CommonDataExtractionProgress", value);
                }
            }
        }

        private readonly List<Exception> _exceptions = new List<Exception>();

        /// <summary>
        /// Null when nothing failed; otherwise a new wrapper over every exception collected so far.
        /// </summary>
        public Exceptions.AggregateException OccurredException
        {
            get
            {
                if (_exceptions.Any())
                    return new Exceptions.AggregateException(string.Empty, _exceptions);

                return null;
            }
        }
        #endregion

        #region Events

        public event EventHandler DataExtractingStatusChanged;

        private void OnDataExtractingStatusChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs for both workers, so overall progress shows module extraction first and then
            // archive creation.
            CommonDataExtractionProgress = e.ProgressPercentage;

            var handler = DataExtractingStatusChanged;
            if (handler != null)
                handler(sender, e);
        }

        public event EventHandler DataExtractionCompleted;

        private void OnDataExtractionCompleted()
        {
            var handler = DataExtractionCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Methods

        public MGsiApplication()
        {
            // Must be clean in constructor before application execution
            _exceptions.Clear();

            // The temp environment must exist before the configuration and modules are set up.
            MGsiEnvironment.CreateTempEnvironment();
            Logger.WriteLog("Temp environment for the Get System Information tool is created.");

            Configuration = new MainApplicationConfiguration(this);

            var exportSearcher = new ExportSearcher<Module>();
            var availableModules = exportSearcher.Search();
            // OrderBy is lazy, so every enumeration of _modules reruns the sort over the found
            // modules.
            _modules = availableModules.OrderBy(module => module.Priority);

            Configuration.SetModulesEnablePropertyFromConfigFile();

            LoggingLoadedModules();

            InitializeBackgroundWorkers();
        }

        ~MGsiApplication()
        {
            // wait for background job finishing
            while (IsExtractDataRunning){}
            Logger.WriteLog("Erasing the temp environment for Get System Information...");
            _dataExtractionBgWorker.Dispose();
            _reportArchiveCreatingBgWorker.Dispose();
            MGsiEnvironment.RollBackTempEnvironment();
        }

        public void StartExtractData(string logsArchivePath)
        {
            if (_modules.Any())
                TryExtractData(logsArchivePath);
        }

        public void StopExtractDataRequre()
        {
            // Only one worker is cancelled: extraction if it is running, otherwise archiving.
            if(_dataExtractionBgWorker.IsBusy)
                _dataExtractionBgWorker.CancelAsync();
            else if (_reportArchiveCreatingBgWorker.IsBusy)
                _reportArchiveCreatingBgWorker.CancelAsync();

            Logger.WriteLog("Cancellation request received during data extraction.");
        }

        // Checking status of extract data
        public bool IsExtractDataRunning
        {
            get
            {
                return _dataExtractionBgWorker.IsBusy || _reportArchiveCreatingBgWorker.IsBusy;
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
        /// CriticalArea function. Tests critical section before start to do data extracting
        /// </summary>

        private void TryExtractData(string reportArchivePath)
        {
            lock (_syncRoot)
            {
                // The lock and busy check keep a second start from restarting a running
                // extraction; a busy archive worker is not checked.
                if (!this._dataExtractionBgWorker.IsBusy)
                {
                    _reportArchivePath = reportArchivePath;
                    Logger.WriteLog("Enter to critical area...");

                    CurrentActionName = string.Empty;
                    CurrentModuleProgress = 0;
                    CommonDataExtractionProgress = 0;
                    // Output from the previous run is cleared before the worker starts, so the
                    // next archive holds only this run's reports.
                    MGsiEnvironment.ClearTempEnvironment();
                    _dataExtractionBgWorker.RunWorkerAsync();
                }
            }
        }

        private void InitializeBackgroundWorkers()
        {
             InitializeCancellatedBgWorker(_dataExtractionBgWorker,
                new DoWorkEventHandler(InnerExtractData),
                new ProgressChangedEventHandler(OnDataExtractingStatusChanged),
                new RunWorkerCompletedEventHandler(DateExtractingFinalize));

             InitializeCancellatedBgWorker(_reportArchiveCreatingBgWorker,
                new DoWorkEventHandler(PackReportFilesToZipArchive),
                new ProgressChangedEventHandler(OnDataExtractingStatusChanged),
                new RunWorkerCompletedEventHandler(CreatingReportArchiveFinalize));
        }

        private void InitializeCancellatedBgWorker(BackgroundWorker bgWorker, DoWorkEventHandler doWorkEventHandler,
            ProgressChangedEventHandler progressChangedEventHandler, RunWorkerCompletedEventHandler completedEventHandler)
        {
            bgWorker.DoWork += doWorkEventHandler;

            bgWorker.ProgressChanged += progressChangedEventHandler;

            bgWorker.RunWorkerCompleted += completedEventHandler;

            // Adding WorkerSupportsCancellation Property for cancel Async workers
            bgWorker.WorkerSupportsCancellation = true;

            bgWorker.WorkerReportsProgress = true;
        }

        private void InnerExtractData(object sender, DoWorkEventArgs e)
        {
            var progressValue = 0m;
            // The 100 spread over the modules is ThreadWaitTimeout, which equals 100; with 3
            // modules each finished one adds 33.33, so progress shows 33, 66, 99, counting
            // disabled modules too.
            var part = (decimal)ThreadWaitTimeout / _modules.Count();
            
            // reporting about started job
            _dataExtractionBgWorker.ReportProgress(Convert.ToInt32(progressValue));

            // The listener is removed in CreatingReportArchiveFinalize, which is not reached when
            // extraction is cancelled.
            SubscribeModuleProgressListener(CurrentModuleProgressChanged);

            Logger.WriteLog("Data extracting started.");

            foreach (var module in _modules)
            {
                try
                {
                    // Checking enabled for all modules
                    if(!module.Enabled)
                    {
                        continue;
                    }

                    Logger.WriteLog(string.Format("Starting module: {0}", module.ModuleName));

                    CurrentActionName = module.ModuleName;

                    // Raise data extracting
                    module.LogFileBasePath = MGsiCoreEnvironment.TempPath;

                    _dataExtractionBgWorker.ReportProgress(Convert.ToInt32(Math.Floor(progressValue)));

                    module.StartDataExtraction();

                    Logger.WriteLog(string.Format("Finished module: {0}", module.ModuleName));

                    progressValue += part;

                    // Calculate overall progress
                    _dataExtractionBgWorker.ReportProgress(Convert.ToInt32(Math.Floor(progressValue)));

                    // Cancellation is checked only after a module finishes, so a running module is
                    // never interrupted.
                    if(_dataExtractionBgWorker.CancellationPending)
                    {
                        Logger.WriteLog("Data extracting canceled.");
                        e.Cancel = true;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // A failing module is recorded and the loop moves on to the next one.
                    _exceptions.Add(ex);
                }
            }
            
            Logger.WriteLog("Data extracting finished.");
        }

        /// <summary>
        /// Runs on the thread that started the worker; a cancelled run completes without building
        /// an archive.
        /// </summary>
        private void DateExtractingFinalize(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                _exceptions.Add(e.Error);

            if(e.Cancelled)
            {
                OnDataExtractionCompleted();
            }
            else
                CreateReport();
        }

        private void CreateReport()
        {
            if (!Directory.Exists(MGsiCoreEnvironment.TempPath))
                throw new DirectoryNotFoundException(string.Format("The \"{0}\" directory was not found.",
                    MGsiCoreEnvironment.TempPath));

            // The service log is copied before zipping so it lands in the archive; File.Copy
            // throws if that file is already there.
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
                    zipCreator.AddDirectory(MGsiCoreEnvironment.TempPath);
                    zipCreator.CompressToFile(_reportArchivePath);
                }
            } 
            catch(Exception ex)
            {
                // Any packing failure reaches CreatingReportArchiveFinalize through e.Error
                // wrapped in this type.
                throw new CannotCreateArchiveException(string.Format("Cannot create the \"{0}\" archive", _reportArchivePath), ex);
            }
        }

        private void OnAddFilesToArchiveStatusChanged(object sender, ProgressArgs e)
        {
            // Each archive progress step is slowed by 100 ms before being shown.
            Thread.Sleep(ThreadWaitTimeout);
            CurrentActionName = e.ActionHint;
            _reportArchiveCreatingBgWorker.ReportProgress(e.Progress);
        }

        private void CreatingReportArchiveFinalize(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                    _exceptions.Add(e.Error);

                Logger.WriteLog("UnSubscribeModuleProgressListener start...");
                UnSubscribeModuleProgressListener(CurrentModuleProgressChanged);
                Logger.WriteLog("UnSubscribeModuleProgressListener completed.");

                // raise status changed event
                Logger.WriteLog("Raise OnDataExtractionCompleted()");
                OnDataExtractionCompleted();
                Logger.WriteLog("Raised event OnDataExtractionCompleted()");

                Logger.WriteLog("Exit from critical area...");
            }
            catch(Exception ex)
            {
                Logger.WriteError(ex.ToString());
                // Logged and then rethrown, so the failure still reaches the caller of the
                // completion handler.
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
                    Logger.WriteLine("ModuleName: \"{0}\" Enabled: {1} Priority:{2}", "Load module", module.ModuleName, module.Enabled, module.Priority.ToString("G"));
                }
            }
            else
            {
                Logger.WriteLog("Application modules not loaded.");
            }

            Logger.WriteSeparator();
        }

        /// <summary>
        /// With the Conditional attribute, calls compile away unless LOGGING is defined; this file
        /// defines it at the top.
        /// </summary>
        [Conditional("LOGGING")]
        private void AddServiceLogToReport()
        {
            var serviceLogFileName = Path.GetFileName(Logger.LogPath);
            if (serviceLogFileName != null)
            {
                var destFile = Path.Combine(MGsiCoreEnvironment.TempPath, serviceLogFileName);
                File.Copy(Logger.LogPath, destFile);
            }
        }

        #endregion
    }
}
