using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace QCImportLib.Registro
{
    /// <summary>
    /// Registry kept in registro.xml beside the program; a relative DatabaseLocal is taken from
    /// the program folder.
    /// </summary>
    public class CRegistroXml : CRegistro
    {
        #region Methods

        public override void load()
        {
            string pasta = Path.GetDirectoryName(Application.ExecutablePath);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(Path.Combine(pasta, "registro.xml"));
            XmlNode raiz = xmlDocument["registro"];

            _databaseLocal = Path.Combine(pasta, raiz["DatabaseLocal"].InnerText.Trim());
            LinguagemQC = Convert.ToInt32(raiz["LinguagemQC"].InnerText);
            LinguageCorrenteLib = Convert.ToInt32(raiz["LinguageCorrenteLib"].InnerText);
        }

        #endregion
    }
}
