/*
 * Reads a library package from a zip file. descompact must run first, because loadInfoPackage and
 * loadDatabase both read from the folder it stores in _pasta. loadInfoPackage fills the four text
 * properties from pacote.xml. loadDatabase replaces the QC given to the constructor with a
 * database loaded from qc.xml.
 */
using System.IO;
using System.IO.Compression;
using System.Xml;
using QCImportLib.Database;

namespace QCImportLib
{
    /// <summary>
    /// Library package (.libpack): a zip of pacote.xml, with its information, and qc.xml, the QC
    /// database of its standards and components.
    /// </summary>
    public class CPacote
    {
        #region Attributes

        private string _caminho;
        private string _pasta;

        #endregion

        #region Properties

        public string Name { get; private set; }

        public string Author { get; private set; }

        public string Manufacturer { get; private set; }

        public string Description { get; private set; }

        public CDatabaseQC QC { get; private set; }

        #endregion

        #region Methods

        public CPacote(string pCaminho, CDatabaseQC pQC)
        {
            _caminho = pCaminho;
            QC = pQC;
        }

        /// <summary>
        /// Unpacks into a folder of its own under pTmpPath, replacing what an earlier pass left.
        /// </summary>
        public void descompact(string pTmpPath)
        {
            // The folder takes the file's name without extension; for example, cabos.LIBPACK under
            // temp folder T unpacks to T\cabos.
            _pasta = Path.Combine(pTmpPath, Path.GetFileNameWithoutExtension(_caminho));
            if (Directory.Exists(_pasta))
            {
                // The old folder is deleted first because ExtractToDirectory throws an IOException
                // when a file it would write already exists.
                Directory.Delete(_pasta, true);
            }
            ZipFile.ExtractToDirectory(_caminho, _pasta);
        }

        public void loadInfoPackage()
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(Path.Combine(_pasta, "pacote.xml"));
            XmlNode raiz = xmlDocument["pacote"];

            Name = leTexto(raiz, "nome");
            Author = leTexto(raiz, "autor");
            Manufacturer = leTexto(raiz, "fabricante");
            Description = leTexto(raiz, "descricao");
        }

        public void loadDatabase()
        {
            QC = new CDatabaseQC(Path.Combine(_pasta, "qc.xml"));
            QC.load();
        }

        private static string leTexto(XmlNode pRaiz, string pNome)
        {
            XmlNode node = pRaiz[pNome];
            // A missing element gives an empty string rather than null, so each text property is a
            // string after loading; an empty element such as <descricao/> also gives "".
            return node == null ? "" : node.InnerText;
        }

        #endregion
    }
}
