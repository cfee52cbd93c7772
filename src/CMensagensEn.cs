/*
 * Supplies en.xml as the language file, so load() fills the base lookups with English text.
 */
using System.Windows.Forms;
using QCImportLib.Exceptions;

namespace QCImportWizard
{
    internal class CMensagensEn : CMensagens
    {
        #region Methods

        public CMensagensEn()
        {
        }

        public override void load()
        {
            base.load("en.xml");
        }

        #endregion
    }
}
