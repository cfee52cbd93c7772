using System.Collections.Generic;

namespace QCImportLib.Entidades
{
    /// <summary>
    /// Subitem is a folder; Item is a component, a leaf of the tree.
    /// </summary>
    public enum Tipo
    {
        Subitem,
        Item
    }

    /// <summary>
    /// Folder or component of a QC database. Images are indexes in the wizard's image list:
    /// 0 closed folder, 1 open folder, 2 component.
    /// </summary>
    public class EItem
    {
        #region Properties

        public string Descricao { get; set; }

        public Tipo Tipo { get; set; }

        public bool Marcado { get; set; }

        public int Norma { get; set; }

        public int Linguagem { get; set; }

        public List<EItem> Itens { get; private set; }

        public int Imagem
        {
            get { return Tipo == Tipo.Subitem ? 0 : 2; }
        }

        public int ImagemExpandido
        {
            get { return Tipo == Tipo.Subitem ? 1 : 2; }
        }

        #endregion

        #region Methods

        public EItem()
        {
            Itens = new List<EItem>();
        }

        #endregion
    }
}
