using System;
using System.Collections.Generic;
using System.Linq;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.Exceptions;
using SyviTec.Model.EventsSystem.EventArgs;
using Path = System.IO.Path;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules
{
    /// <summary>
    /// Базовый класс для всех модулей, которые извлекают особенности, присущие веб-браузеру.
    /// </summary>
    public abstract class BrowserFeatureExtractionBase : Module
    {
        #region Fields

        /// <summary>
        /// Список внутренних исключений. Модулю добавляется возможность совершения обработки большого количества исключений во время работы,
        /// биое накапливание их в данной коллекции с последующим созданием единого исключения типа AggregateException.
        /// Этот механизм часто требуется при работе с файлами, упаковщикам, XML, в том числе, когда файлы имеют одинаковое имя и происходит их перезапись.
        /// </summary>
        private readonly List<Exception> _innerExceptions = new List<Exception>();

        #endregion Fields

        #region .ctor

        protected BrowserFeatureExtractionBase()
        {
        }

        #endregion .ctor

        #region Public methods

        /// <summary>
        /// Метод, отвечающий за получение главной страницы определённого браузера.
        /// </summary>

        protected abstract void ExtractHomePage();

        /// <summary>
        /// Метод, отвечающий за получение настроек поиска определённого браузера.
        /// </summary>
        protected abstract void ExtractSearchOptions();

        /// <summary>
        /// Метод, отвечающий за копирование данных (в сыром формате) из файлов, которые опрделеяют неподфни
        /// </summary>
        protected abstract void ExtractNonDefaultSettings();

        protected abstract void ExtractInstalledExtensions();

        #endregion Public methods

        #region Overriden members

        public override ModulePriority Priority
        {
            get { return ModulePriority.Low; }
        }

        /// <summary>
        /// Метод, содержащий алгоритм получения всей необходимой информации для выполнения этого набора модулей
        /// </summary>
        /// <param name="setProgressValue"></param>
        protected override void ExtractData(Action<int> setProgressValue)
        {
            // Each step runs even if an earlier one failed, and all failures are then raised
            // together as one exception.
            InnerExtractData();
            ThrowIfAnyExceptionsOccurred();
        }

        #endregion Overriden members

        #region Private methods

        private void InnerExtractData()
        {
            // Steps run in this fixed order, and each failure is recorded without stopping the
            // steps after it.
            SafeExecute(ExtractHomePage);
            SafeExecute(ExtractSearchOptions);
            SafeExecute(ExtractNonDefaultSettings);
            SafeExecute(ExtractInstalledExtensions);
        }



        private void SafeExecute(Action method)
        {
            try
            {
                method();
            }
            catch (Exception ex)
            {
                // The list is never cleared, so errors from an earlier run of the same instance
                // are raised again on a later run.
                _innerExceptions.Add(ex);
            }
        }

        /// <summary>
        /// Метод, выполняющий бросок исключения, если во внутреннем списке они имеются
        /// </summary>
        private void ThrowIfAnyExceptionsOccurred()
        {
            if (_innerExceptions.Any())
                throw new SyviTec.Model.Exceptions.AggregateException("Aggregate exception.", _innerExceptions);
        }


        #endregion Private methods

        #region Protected helper methods

        protected void WriteTextToHomepageFile(string text)
        {
            var homepageFilePath = Path.Combine(LogFileBasePath, "StartPage.txt");
            // Appends rather than overwrites, so repeated calls and repeated runs add lines to the
            // same file.
            System.IO.File.AppendAllText(homepageFilePath, text + Environment.NewLine);
        }

        protected void WriteTextToPluginsFile(string text)
        {
            string pluginsFilePath = Path.Combine(LogFileBasePath, "Plugins.txt");
            System.IO.File.AppendAllText(pluginsFilePath, text + Environment.NewLine);
        }

        protected void WriteTextToSearchOptionsFile(string text)
        {
            string searchOptionsFilePath = Path.Combine(LogFileBasePath, "SearchOptions.txt");
            System.IO.File.AppendAllText(searchOptionsFilePath, text + Environment.NewLine);
        }

        #endregion Protected helper methods
    }
}
