/*
 * Checks the wizard's first screens through its buttons, on forms started by Assistente.executa
 * with a registry language. The start step's texts are checked in English (2) and Portuguese (1).
 * Cancel opens a confirmation that either keeps the current step or jumps to the last step, where
 * Next becomes Finish. The enabled states of Next and Back are checked on the way to the package
 * step and back.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WizardBase;
using Xunit;

namespace QCImportWizard.Tests
{
    /// <summary>
    /// Start, Cancel and Finish, and the first Next and Back, pressing the wizard's buttons.
    /// </summary>
    public class InicioTests
    {
        [Theory]
        [InlineData(2, "QC Library Import Wizard", "Welcome to the QC Library Import Wizard", "Next >", "< Back", "Cancel")]
        [InlineData(1, "Assistente de Importação de Bibliotecas do QC", "Bem-vindo ao Assistente de Importação de Bibliotecas do QC", "Avançar >", "< Voltar", "Cancelar")]
        public void StartsOnTheStartStepInTheRegistryLanguage(int pLinguagemQC, string pTitulo, string pTituloInicio, string pNext, string pBack, string pCancel)
        {
            Assistente.executa(pLinguagemQC, a =>
            {
                // The window title is the localized name followed by the form's product version.
                Assert.Equal(pTitulo + " " + a.Form.ProductVersion, a.Form.Text);
                Assert.Equal(0, a.Wizard.CurrentStepIndex);
                Assert.True(a.Wizard.WizardSteps[0].Visible);
                Assert.Equal(pTituloInicio, ((StartStep)a.Wizard.WizardSteps[0]).Title);
                Assert.Contains("(.libpack)", ((StartStep)a.Wizard.WizardSteps[0]).Subtitle);
                Assert.Equal(new[] { pNext, pBack, pCancel }, new[] { "btnNext", "btnBack", "btnCancel" }.Select(b => a.controle<Button>(b).Text));
            });
        }

        [Fact]
        public void CancelAsksThenEndsOnTheLastStepAndFinishCloses()
        {
            Assistente.executa(2, a =>
            {
                a.next();
                // Cancel opens a modal confirmation; answering No leaves the wizard on the package
                // step.
                a.respondeDialogo(() => a.clica("btnCancel"), d => d.Controls.OfType<Button>().First(b => b.Text == "No").PerformClick());
                Assert.Equal(1, a.Wizard.CurrentStepIndex);

                a.respondeDialogo(() => a.clica("btnCancel"), d => d.Controls.OfType<Button>().First(b => b.Text == "Yes").PerformClick());
                // Yes jumps to the last step, index 7, which hides Cancel and turns Next into
                // Finish.
                Assert.Equal(7, a.Wizard.CurrentStepIndex);
                Assert.Equal("The import was cancelled.", a.controle<Label>("lblFinished").Text);
                Assert.False(a.Wizard.CancelButtonVisible);
                Assert.Equal("Finish", a.controle<Button>("btnNext").Text);

                string tmp = a.PastaTemp;
                // Nothing was unpacked, so the folder is made here to see Finish remove it.
                Directory.CreateDirectory(tmp);
                a.next();
                Assert.True(a.Form.IsDisposed);
                Assert.False(Directory.Exists(tmp));
            });
        }

        [Fact]
        public void NextShowsThePackageStepAndBackReturns()
        {
            Assistente.executa(2, a =>
            {
                a.next();
                Assert.Equal(1, a.Wizard.CurrentStepIndex);
                Assert.True(a.Wizard.WizardSteps[1].Visible);
                Assert.False(a.Wizard.WizardSteps[0].Visible);
                // Next stays disabled on the package step until a package is chosen.
                Assert.False(a.Wizard.NextButtonEnabled);
                Assert.True(a.Wizard.BackButtonEnabled);

                a.clica("btnBack");
                Assert.Equal(0, a.Wizard.CurrentStepIndex);
                Assert.False(a.Wizard.BackButtonEnabled);
                Assert.True(a.Wizard.NextButtonEnabled);
            });
        }
    }
}
