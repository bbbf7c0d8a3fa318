using System;
using System.Collections.Generic;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.WinRegistry;
using SyviTec.Model.Modules.RegistryDataExtractionModules.ServiceStuctures;
using SyviTec.IEF;
using Path = System.IO.Path;

namespace SyviTec.Model.Modules.RegistryDataExtractionModules
{
    /// <summary>
    /// Модуль выгрузки раздела реестра.
    /// </summary>
    public abstract class RegistryDataExtractionBase : Module
    {
        #region Fields

        private const String RegImageFileExtension = ".reg";

        #endregion//Fields

        
        #region Properties

        /// <summary>
        /// Возвращает множество выгружаемых разделом реестра истории браузера.
        /// </summary>
        protected abstract List<RegistryDataExtractionInfo> RegistryExtractionItems { get; }
        #endregion//Properties

        #region Overriden members

        protected override void ExtractData(Action<int> setProgressValue)
        {
            foreach (var regInfo in RegistryExtractionItems)
            {
                // Example: an ExportFileName of "HKLM_IE_Toolbar" becomes "HKLM_IE_Toolbar.reg" in
                // the module folder.
                var fileName = Path.Combine(LogFileBasePath, regInfo.ExportFileName + RegImageFileExtension);

                //если файл с такими именем уже есть, то очищаем его
                if (System.IO.File.Exists(fileName))
                    System.IO.File.Delete(fileName);

                // setProgressValue is never called, so only the 0 and 100 values from Module are
                // reported.
                WinRegistry.Export(fileName, regInfo.RegistryPath);
            }
        }
        #endregion
    }
}
