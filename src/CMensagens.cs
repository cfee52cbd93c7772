/*
 * Reads a language XML file from a Language folder beside the executable and returns localized
 * strings by section name and integer key. A subclass picks the file in load(), which has to run
 * before any getMessage call. Each public overload turns its enum into a section name and an int
 * key for the shared lookup.
 */
using System;

using System.Xml;
using System.IO;
using System.Windows.Forms;
using QCImportLib.Exceptions;

namespace QCImportWizard
{
    internal abstract class CMensagens
    {
        #region Attributes

        /// <summary>
        /// The leading and trailing backslashes let it be joined directly, e.g. the exe folder +
        /// "\Language\" + "en.xml".
        /// </summary>
        protected static string _caminhoXml = "\\Language\\";
        protected XmlDocument _xmlDocument;
        protected XmlNode nodeLanguage;

        #endregion

        #region Methods

        public abstract void load();
        
        public CMensagens()
        {
            _xmlDocument = new XmlDocument();
            // With a null resolver, Load does not fetch external entities or DTDs that the file
            // refers to.
            _xmlDocument.XmlResolver = null;
        }

        protected void load(string pPath)
        {
            try
            {
                _xmlDocument.Load(Path.GetDirectoryName(Application.ExecutablePath) + _caminhoXml + pPath);
                // nodeLanguage stays null when the root element is not named language.
                nodeLanguage = _xmlDocument["language"];
            }
            catch (Exception ex) when (ex is XmlException || ex is IOException)
            {
                // Only XML parse and I/O errors become this exception; any other exception
                // propagates unchanged.
                throw new LanguageXmlNotFoundException();
            }
        }

        public String getMessage(TipoMensagens.Buttons pMsg)
        {
            return getMessage("buttons", (int)pMsg);
        }

        public String getMessage(TipoMensagens.Folders pMsg)
        {
            return getMessage("folders", (int)pMsg);
        }

        public String getMessage(TipoMensagens.Forms pMsg)
        {
            return getMessage("forms", (int)pMsg);
        }

        public String getMessage(TipoMensagens.Steps pMsg, TipoMensagens.Text pText)
        {
            string strText = "";

            // Any Text value other than Subtitle selects the title child.
            if (pText == TipoMensagens.Text.Subtitle)
            {
                strText = "subtitle";
            }
            else
            {
                strText = "title";
            }

            return getMessage("steps", (int)pMsg, strText);
        }

        public String getMessage(TipoMensagens.Messages pMsg)
        {
            return getMessage("messages", (int)pMsg);
        }

        public string getMessage(TipoMensagens.Labels pMsg)
        {
            return getMessage("labels", (int)pMsg);
        }

        public string getMessage(QCImportLib.Exceptions.enExceptions pMsg)
        {
            return getMessage("exceptions", (int)pMsg);
        }

        protected String getMessage(string pNodePai, int pValue)
        {
            foreach (XmlNode nodeX in nodeLanguage[pNodePai].ChildNodes)
            {
                // Comment nodes are skipped because they carry no attributes; every other child
                // needs a numeric key attribute.
                if (nodeX.NodeType != XmlNodeType.Comment && Convert.ToInt32(nodeX.Attributes["key"].Value) == pValue)
                {
                    return formataString(nodeX.InnerText);
                }
            }
            throw new XmlIncorrectException();
        }

        protected String getMessage(string pNodePai, int pValue, string pText)
        {
            foreach (XmlNode nodeX in nodeLanguage[pNodePai].ChildNodes)
            {
                if (nodeX.NodeType != XmlNodeType.Comment && Convert.ToInt32(nodeX.Attributes["key"].Value) == pValue)
                {
                    foreach (XmlNode nodeY in nodeX.ChildNodes)
                    {
                        // The match on the child element name is case-sensitive.
                        if (nodeY.Name.Equals(pText))
                        {
                            return formataString(nodeY.InnerText);
                        }
                    }
                }

            }
            // Also thrown when the key matches but that entry has no child named pText.
            throw new XmlIncorrectException();
        }

        private string formataString(string pStr)
        {
            // Example: "a\nb" becomes "a\r\nb" on Windows.
            return pStr.Replace("\n", Environment.NewLine);
        }

        #endregion
    }
}
