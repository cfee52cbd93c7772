namespace QCImportLib.Entidades
{
    /// <summary>
    /// Standard of a QC database, such as IEC 60617.
    /// </summary>
    public class ENorma
    {
        #region Properties

        public int Key { get; set; }

        public string Descricao { get; set; }

        #endregion
    }
}
