namespace QCImportLib.Entidades
{
    /// <summary>
    /// Language of a QC database; only an activated one can receive imported items.
    /// </summary>
    public class ELinguagem
    {
        #region Properties

        public int Key { get; set; }

        public string Descricao { get; set; }

        public bool Ativada { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return Descricao;
        }

        #endregion
    }
}
