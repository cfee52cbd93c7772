using System.Collections.Generic;
using System.Linq;
using QCImportLib.Database;
using QCImportLib.Entidades;

namespace QCImportLib
{
    /// <summary>
    /// Copies the marked items of a package's database into the local one, under a new folder
    /// named after the package's root folder, then saves the local database.
    /// </summary>
    public class CImportador
    {
        #region Attributes

        private CDatabaseQC _origem;
        private CDatabaseQC _destino;
        private Dictionary<int, int> _normas;
        private int _linguagem;

        #endregion

        #region Methods

        /// <param name="pNormas">package standard key to local standard key; an unmapped
        /// standard is added to the local database.</param>
        public CImportador(CDatabaseQC pOrigem, CDatabaseQC pDestino, Dictionary<int, int> pNormas, int pLinguagem)
        {
            _origem = pOrigem;
            _destino = pDestino;
            _normas = new Dictionary<int, int>(pNormas);
            _linguagem = pLinguagem;
        }

        public void importaPacote()
        {
            EItem pasta = copia(_origem.PastaRaiz);
            if (pasta != null)
            {
                _destino.PastaRaiz.Itens.Add(pasta);
            }
            _destino.save();
        }

        /// <summary>
        /// Copy of a marked item, or of a folder that holds one; null for anything else.
        /// </summary>
        private EItem copia(EItem pItem)
        {
            if (pItem.Tipo == Tipo.Item)
            {
                if (!pItem.Marcado)
                {
                    return null;
                }
                return new EItem { Descricao = pItem.Descricao, Tipo = Tipo.Item, Norma = normaDestino(pItem.Norma), Linguagem = _linguagem };
            }

            EItem pasta = new EItem { Descricao = pItem.Descricao, Tipo = Tipo.Subitem };
            foreach (EItem filho in pItem.Itens)
            {
                EItem copiaFilho = copia(filho);
                if (copiaFilho != null)
                {
                    pasta.Itens.Add(copiaFilho);
                }
            }
            return pasta.Itens.Count > 0 ? pasta : null;
        }

        private int normaDestino(int pNormaPacote)
        {
            int key;
            if (!_normas.TryGetValue(pNormaPacote, out key))
            {
                key = _destino.Normas.Count == 0 ? 1 : _destino.Normas.Keys.Max() + 1;
                _destino.Normas.Add(key, new ENorma { Key = key, Descricao = _origem.Normas[pNormaPacote].Descricao });
                _normas.Add(pNormaPacote, key);
            }
            return key;
        }

        #endregion
    }
}
