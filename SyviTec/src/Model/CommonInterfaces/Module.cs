using System;
using SyviTec.IEF;
using SyviTec.Model.EventsSystem;
using SyviTec.Model.EventsSystem.EventArgs;
using SyviTec.Model.ModulesInfrastructure;

namespace SyviTec.Model.CommonInterfaces
{
    /// <summary>
    /// Базовый класс для модулей, которые будут выполнять работу
    /// </summary>
    public abstract class Module
    {
        protected Module()
        {
            // Defaults to the runtime class name, so each concrete module is named after its own
            // type unless a subclass sets it.
            ModuleName = GetType().Name;
        }

        private string _logFileBasePath;
        public string LogFileBasePath
        {
            get
            {
                if (!String.IsNullOrEmpty(_logFileBasePath))
                {
                    // A null BaseDirectory is treated as empty, so the path is then the base path
                    // itself.
                    var path = System.IO.Path.Combine(_logFileBasePath, BaseDirectory ?? String.Empty);

                    //создадим выходную директорию, если она еще не существует
                    if (!System.IO.Directory.Exists(path))
                        System.IO.Directory.CreateDirectory(path);

                    // Every read of this property checks the directory and creates it if missing,
                    // so callers can write into the result straight away.
                    return path;
                }
                else
                    return String.Empty;
            }
                
            set { _logFileBasePath = value; }
        }

        public String LogFilePath
        {
            get
            {
                // If the base path is unset this combines an empty string with LogFileName, giving
                // a relative path.
                return System.IO.Path.Combine(LogFileBasePath, LogFileName);
            }
        }

        public virtual string ModuleName { get; protected set; }

        public virtual string LogFileName { get; protected set; }

        private bool _enabled = true;
        public virtual Boolean Enabled 
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public ModuleConfiguration Configuration { get; set; }

        public virtual ModulePriority Priority
        {
            get { return ModulePriority.Medium; }
        }

        /// <summary>
        /// Сделать захват информации
        /// </summary>
        public void StartDataExtraction()
        {
            // Callers must check Enabled first; subclasses may compute Enabled from whether
            // browser files exist.
            if(!Enabled)
                throw new Exception("Cannot start the disabled module.");

            //явно задаем прогресс выполнения
            SetExecutionProgress(0);

            // Progress is reported as 0 before extraction and the completed event always reports
            // 100, so ExtractData only has to report values in between.
            ExtractData(SetExecutionProgress);

            // Not reached if ExtractData throws, so a failed module never raises
            // DataExtractionCompleted.
            OnDataExtractionCompleted();

        }

        protected virtual string BaseDirectory { get; set; }

        protected abstract void ExtractData(Action<Int32> setProgressValue);

        /// <summary>
        /// Событие возникает, когда меняется значение прогресса выполнения модуля
        /// </summary>
        public event DataExtractionProgressChangedDelegate DataExtractionProgressChanged;

        /// <summary>
        /// метод для вызова события DataExtractionProgressChanged (клиент передает значение процента выполнения, а этот метод обрабатывает и вызывает событие)
        /// </summary>
        /// <param name="value"></param>
        protected void SetExecutionProgress(Int32 value)
        {
            // Copying the delegate to a local keeps a handler removed on another thread from
            // leaving a null reference between the check and the call.
            var handler = DataExtractionProgressChanged;

            if (handler != null)
                handler(this, new DataExtractionProgressChangedEventArgs
                {
                    Progress = value
                });
        }

        /// <summary>
        /// Событие, возникает после выполнения модуля
        /// </summary>
        public event DataExtractionProgressChangedDelegate DataExtractionCompleted;

        protected virtual void OnDataExtractionCompleted()
        {
            var handler = DataExtractionCompleted;

            if(handler != null)
                handler(this, new DataExtractionProgressChangedEventArgs
                {
                    Progress = 100
                });
        }


    }
}
