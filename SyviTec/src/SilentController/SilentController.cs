/*
 * Runs data extraction on a separate thread and keeps that thread blocked until the application
 * reports completion. The worker and the completion handler share _syncRoot: the worker waits on
 * it and the handler pulses it.
 */
using System;
using System.Threading;
using SyviTec.Model;
using SyviTec.Utilites.ToolArguments;

namespace SyviTec.SilentController
{
    internal class SilentController
    {
        private readonly MGsiApplication _gsiApplication;
        private readonly AppArguments _appArguments;

        private object _syncRoot = new object();

        public SilentController(MGsiApplication gsiApplication, AppArguments appArguments)
        {
            _gsiApplication = gsiApplication;
            _gsiApplication.DataExtractingStatusChanged += DataExtractionProgressChangedEventHandler;
            _gsiApplication.DataExtractionCompleted += DataExtractionCompleteEventHandler;
            _appArguments = appArguments;
        }

        public void StartDataExtraction()
        {
            // A new thread is foreground by default, so it keeps the process alive while it waits.
            Thread t = new Thread(InnerStartDataExtraction);
            t.Start();
        }

        private void InnerStartDataExtraction()
        {
            lock (_syncRoot)
            {
                // The output path is passed by reference and may be rewritten. If validation
                // fails, extraction is never started.
                if (!CommonUtilites.ValidateAndPrepareReportPath(ref _appArguments.OutputPath, true))
                    return;

                _gsiApplication.StartExtractData(_appArguments.OutputPath);
                // Wait releases the lock while it blocks, which lets the completion handler enter
                // and pulse.
                Monitor.Wait(_syncRoot);
            }
        }

        private void DataExtractionCompleteEventHandler(object sender, EventArgs args)
        {
            lock (_syncRoot)
            {
                Monitor.PulseAll(_syncRoot);
            }
        }

        private void DataExtractionProgressChangedEventHandler(object sender, EventArgs args)
        {

        }
    }
}
