/*
 * Supplies pt-br.xml as the language file, so load() fills the base lookups with Brazilian
 * Portuguese.
 */
using System.Windows.Forms;
using QCImportLib.Exceptions;

namespace QCImportWizard
{
    internal class CMensagensBr : CMensagens
    {
        #region Methods
        public CMensagensBr()
        { 
        }

        public override void load()
        {
            load("pt-br.xml");
        }

        #endregion
    }
}
