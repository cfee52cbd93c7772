/*
 * Declares enums that key the wizard's button, label, message, folder, step, text and form-title
 * strings.
 */
using QCImportLib;
using System.Windows.Forms;

namespace QCImportWizard.TipoMensagens
{
	internal enum Buttons
	{
		Next,
		Back,
		Cancel,
		Finish
	}

	internal enum Labels
	{
		SelectPackage,
		Description,
		Name,
		Manufacturer,
		SelectSymbols,
		SelectStandard,
		Importing,
		SelectLanguage,
		PackageNorm,
		BDNorm,
		Varios,
		Author,
		NotInformed
	}

	internal enum Messages
	{
		CancelConfirm,
		Canceled,
		Finished
	}

	internal enum Folders
	{
		All,
		Imported,
		Components,
		Wires,
		Cables
	}

	internal enum Steps
	{
		Start,
		BrowsePackage,
		InfoPackage,
		SelectItems,
		SelectStandard,
		ImportingItems,
		FinishedSuccess,
		/// <summary>
		/// SelectLanguage comes last here (value 7), while Telas places EscolhaLinguagem fifth
		/// (value 4), so casting between the two enums mismatches screens.
		/// </summary>
		SelectLanguage
	}

	internal enum Text
	{
		Title,
		Subtitle
	}

	internal enum Forms
	{
		Title
	}
}
