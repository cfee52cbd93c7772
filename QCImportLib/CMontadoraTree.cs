/*
 * Builds a TreeView from QC databases. The constructor clears the tree and adds one root node.
 * Each montaTree call hangs one package node under that root and mirrors the package's folder tree
 * beneath it by recursion. Every node carries its EItem in Tag and takes its icon from that item's
 * Imagem.
 */
using System.Windows.Forms;
using QCImportLib.Database;
using QCImportLib.Entidades;

namespace QCImportLib
{
    /// <summary>
    /// Fills the wizard's components tree: a root node, then one node per package with its
    /// folders and items. Each node's Tag is the package's own EItem.
    /// </summary>
    public class CMontadoraTree
    {
        #region Attributes

        private TreeView _tree;
        private TreeNode _nodeRaiz;

        #endregion

        #region Methods

        public CMontadoraTree(TreeView pTree, string pTextAll)
        {
            _tree = pTree;
            // Clearing here means a new builder discards the nodes of any earlier one, while
            // repeated montaTree calls add up, one package node each.
            _tree.Nodes.Clear();
            _nodeRaiz = criaNode(pTextAll, new EItem { Descricao = pTextAll, Tipo = Tipo.Subitem });
            _tree.Nodes.Add(_nodeRaiz);
        }

        public void montaTree(CDatabaseQC pQC, string pName)
        {
            // Tags hold the database's own EItem objects, not copies, so a change made through a
            // node's Tag is seen by anything that later walks pQC.PastaRaiz.
            TreeNode nodePacote = criaNode(pName, pQC.PastaRaiz);
            _nodeRaiz.Nodes.Add(nodePacote);
            adicionaFilhos(nodePacote, pQC.PastaRaiz);
            _nodeRaiz.Expand();
        }

        private void adicionaFilhos(TreeNode pNode, EItem pItem)
        {
            foreach (EItem filho in pItem.Itens)
            {
                TreeNode node = criaNode(filho.Descricao, filho);
                pNode.Nodes.Add(node);
                adicionaFilhos(node, filho);
            }
        }

        private static TreeNode criaNode(string pTexto, EItem pItem)
        {
            // Imagem is passed as both the normal and the selected image, so a folder shows index
            // 0 and a component index 2, selected or not.
            TreeNode node = new TreeNode(pTexto, pItem.Imagem, pItem.Imagem);
            node.Tag = pItem;
            return node;
        }

        #endregion
    }
}
