/*
 * Loads and saves a QC database kept as XML. The qc root holds norma and linguagem elements, then
 * one pasta element with nested pasta and item elements. load parses into local dictionaries
 * first, so an error while reading standards or languages leaves all three properties as they
 * were. save rebuilds the whole document from the properties and overwrites the file at the same
 * path. leItem and escreveItem map pasta to Subitem and item to Item recursively, in opposite
 * directions.
 */
using System.Collections.Generic;
using System.Xml;
using QCImportLib.Entidades;

namespace QCImportLib.Database
{
    /// <summary>
    /// QC database kept in an XML file: its standards, its languages and one root folder that
    /// holds the folder tree.
    /// </summary>
    public class CDatabaseQC
    {
        #region Attributes

        private string _caminho;

        #endregion

        #region Properties

        public Dictionary<int, ENorma> Normas { get; private set; }

        public Dictionary<int, ELinguagem> Linguagens { get; private set; }

        public EItem PastaRaiz { get; private set; }

        #endregion

        #region Methods

        public CDatabaseQC(string pCaminho)
        {
            _caminho = pCaminho;
        }

        public void load()
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(_caminho);
            XmlNode raiz = xmlDocument["qc"];

            Dictionary<int, ENorma> normas = new Dictionary<int, ENorma>();
            Dictionary<int, ELinguagem> linguagens = new Dictionary<int, ELinguagem>();
            foreach (XmlNode node in raiz.SelectNodes("norma"))
            {
                // Dictionary.Add throws on a repeated key, so two norma elements with the same key
                // stop the load. A key attribute that is not an integer makes XmlConvert.ToInt32
                // throw.
                int key = XmlConvert.ToInt32(node.Attributes["key"].Value);
                normas.Add(key, new ENorma { Key = key, Descricao = node.Attributes["descricao"].Value });
            }
            foreach (XmlNode node in raiz.SelectNodes("linguagem"))
            {
                int key = XmlConvert.ToInt32(node.Attributes["key"].Value);
                linguagens.Add(key, new ELinguagem
                {
                    Key = key,
                    Descricao = node.Attributes["descricao"].Value,
                    Ativada = XmlConvert.ToBoolean(node.Attributes["ativada"].Value)
                });
            }

            Normas = normas;
            Linguagens = linguagens;
            // Only the first pasta child of qc is read; it becomes PastaRaiz, and any later pasta
            // siblings are ignored.
            PastaRaiz = leItem(raiz["pasta"]);
        }

        /// <summary>
        /// The document is built from scratch, so Marcado and anything in the file that load does
        /// not read are not written. The order is standards, then languages, then the folder tree.
        /// </summary>
        public void save()
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement raiz = xmlDocument.CreateElement("qc");
            xmlDocument.AppendChild(raiz);
            // Dictionary order is written as it stands; keys are not sorted.
            foreach (ENorma norma in Normas.Values)
            {
                XmlElement node = xmlDocument.CreateElement("norma");
                node.SetAttribute("key", XmlConvert.ToString(norma.Key));
                node.SetAttribute("descricao", norma.Descricao);
                raiz.AppendChild(node);
            }
            foreach (ELinguagem linguagem in Linguagens.Values)
            {
                XmlElement node = xmlDocument.CreateElement("linguagem");
                node.SetAttribute("key", XmlConvert.ToString(linguagem.Key));
                node.SetAttribute("descricao", linguagem.Descricao);
                node.SetAttribute("ativada", XmlConvert.ToString(linguagem.Ativada));
                raiz.AppendChild(node);
            }
            raiz.AppendChild(escreveItem(xmlDocument, PastaRaiz));
            xmlDocument.Save(_caminho);
        }

        /// <summary>
        /// Only the references are dropped. Until load runs again, save or any reader of these
        /// properties gets null.
        /// </summary>
        public void dispose()
        {
            Normas = null;
            Linguagens = null;
            PastaRaiz = null;
        }

        private EItem leItem(XmlNode pNode)
        {
            EItem item = new EItem();
            item.Descricao = pNode.Attributes["descricao"].Value;
            // An element named item becomes a component with its standard and language keys. Any
            // other name, the root pasta included, becomes a folder.
            if (pNode.Name == "item")
            {
                item.Tipo = Tipo.Item;
                item.Norma = XmlConvert.ToInt32(pNode.Attributes["norma"].Value);
                item.Linguagem = XmlConvert.ToInt32(pNode.Attributes["linguagem"].Value);
            }
            else
            {
                item.Tipo = Tipo.Subitem;
                foreach (XmlNode filho in pNode.ChildNodes)
                {
                    // Text, comments and other elements among the children are skipped; pasta and
                    // item children keep their document order.
                    if (filho.Name == "pasta" || filho.Name == "item")
                    {
                        item.Itens.Add(leItem(filho));
                    }
                }
            }
            return item;
        }

        private XmlElement escreveItem(XmlDocument pXmlDocument, EItem pItem)
        {
            // Children are written for either type. leItem never gives an Item children, so a
            // loaded component writes back as an empty item element.
            XmlElement node = pXmlDocument.CreateElement(pItem.Tipo == Tipo.Subitem ? "pasta" : "item");
            node.SetAttribute("descricao", pItem.Descricao);
            if (pItem.Tipo == Tipo.Item)
            {
                // XmlConvert.ToString writes culture-invariant numbers, the form that
                // XmlConvert.ToInt32 reads back in load.
                node.SetAttribute("norma", XmlConvert.ToString(pItem.Norma));
                node.SetAttribute("linguagem", XmlConvert.ToString(pItem.Linguagem));
            }
            foreach (EItem filho in pItem.Itens)
            {
                node.AppendChild(escreveItem(pXmlDocument, filho));
            }
            return node;
        }

        #endregion
    }
}
