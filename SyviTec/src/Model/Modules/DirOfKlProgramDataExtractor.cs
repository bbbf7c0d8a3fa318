/*
 * Declares an exported abstract module whose extraction reports progress 0 and then 100 and does
 * no other work; subclasses must supply the Directories sequence.
 */
using SyviTec.IEF; 
using System;
using System.Collections.Generic;
using SyviTec.Model.CommonInterfaces;


namespace SyviTec.Model.Modules
{
    /// <summary>
    /// Сбор информации о каталогах \Kaspersky Lab\
    /// </summary>
    [Export(typeof(Module))]
    public abstract class DirOfKlProgramDataExtractor : Module
    {
        private const string DirCommandString = "dir /OE /4 {0} ";


        protected override void ExtractData(Action<int> setProgressValue)
        {
            setProgressValue(0);
            setProgressValue(100);
        }

        protected abstract IEnumerable<string> Directories { get; }
    }
}
