namespace QCImportLib.Registro
{
    /// <summary>
    /// Settings of the QC program that the wizard reads; a subclass's load() fills them.
    /// </summary>
    public abstract class CRegistro
    {
        #region Attributes

        protected string _databaseLocal;

        #endregion

        #region Properties

        public int LinguagemQC { get; protected set; }

        public int LinguageCorrenteLib { get; protected set; }

        #endregion

        #region Methods

        public abstract void load();

        public string getDatabaseLocal()
        {
            return _databaseLocal;
        }

        #endregion
    }
}
