/*
 * Declares the wizard's screens in display order, Inicio through Final, numbered 0 to 7.
 */
using WizardBase;
using QCImportLib;
using System.Windows.Forms;
using QCImportWizard.TipoMensagens;

namespace QCImportWizard
{
	enum Telas
	{
		Inicio,
		EscolhaPacote,
		InfoPacote,
		EscolhaItens,
		EscolhaLinguagem,
		EscolhaInfo,
		Importacao,
		Final
	}
}
