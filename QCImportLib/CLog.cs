using System;
using System.IO;

namespace QCImportLib
{
    /// <summary>
    /// Single log of the wizard: each line, with its time, is appended to a file in the system
    /// temp folder.
    /// </summary>
    public class CLog
    {
        #region Attributes

        private static CLog _instancia;
        private static readonly object _trava = new object();
        private string _caminho;

        #endregion

        #region Methods

        private CLog()
        {
            _caminho = Path.Combine(Path.GetTempPath(), "QCImportWizard.log");
        }

        public static CLog getInstance()
        {
            lock (_trava)
            {
                if (_instancia == null)
                {
                    _instancia = new CLog();
                }
                return _instancia;
            }
        }

        public void writeLog(string pTexto)
        {
            lock (_trava)
            {
                File.AppendAllText(_caminho, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + pTexto + Environment.NewLine);
            }
        }

        #endregion
    }
}
