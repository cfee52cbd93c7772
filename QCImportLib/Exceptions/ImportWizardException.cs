using System;

namespace QCImportLib.Exceptions
{
    /// <summary>
    /// Kinds of wizard errors; each value is the key of its text under "exceptions" in the
    /// language files.
    /// </summary>
    public enum enExceptions
    {
        ImportWizard,
        LanguageXmlNotFound,
        XmlIncorrect
    }

    /// <summary>
    /// Error of the wizard, shown on its last step with the text of its Tipo.
    /// </summary>
    public class ImportWizardException : Exception
    {
        #region Properties

        public enExceptions Tipo { get; protected set; }

        #endregion

        #region Methods

        public ImportWizardException()
        {
            Tipo = enExceptions.ImportWizard;
        }

        #endregion
    }

    public class LanguageXmlNotFoundException : ImportWizardException
    {
        public LanguageXmlNotFoundException()
        {
            Tipo = enExceptions.LanguageXmlNotFound;
        }
    }

    public class XmlIncorrectException : ImportWizardException
    {
        public XmlIncorrectException()
        {
            Tipo = enExceptions.XmlIncorrect;
        }
    }
}
