/*
 * Drives a whole import through the wizard form with the motors package and registry language 2.
 * It picks the package, passes the info step, ticks the first folder, remaps one standard in the
 * grid, passes the language step and waits for the result. The database file the wizard wrote is
 * then reloaded to check folders, standards and language, and the last Next checks that closing
 * the form deletes its temp folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QCImportLib.Database;
using QCImportLib.Entidades;
using Xunit;

namespace QCImportWizard.Tests
{
    /// <summary>
    /// The wizard's jobs from the package step to Finish, on packages made as a user makes them.
    /// </summary>
    public class ImportacaoTests
    {
        [Fact]
        public void ImportsTickedItemsWithTheGridMappingAndLanguage()
        {
            string pacote = Assistente.pacoteMotores();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(pacote);
                a.next();
                a.next();
                TreeView tree = a.controle<TreeView>("trvComponents");
                // Ticking the first folder ticks its items too, so both motors are imported.
                tree.Nodes[0].Nodes[0].Nodes[0].Checked = true;
                a.next();
                DataGridView grid = a.controle<DataGridView>("dtGvNormas");
                // Rows are found by the source standard key in column 1.
                DataGridViewRow din = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "7");
                grid.CurrentCell = din.Cells[2];
                ((ComboBox)grid.EditingControl).SelectedIndex = 1;
                grid.EndEdit();
                // Only rows ticked in column 0 are mapped: W21's standard goes to key 2, while
                // W22's unticked one is added as key 4.
                din.Cells[0].Value = true;
                Assert.Equal("ANSI Y32.2", din.Cells[2].FormattedValue);
                a.next();
                a.next();
                Label lblFinished = a.controle<Label>("lblFinished");
                // The result is not there right after Next, so espera polls until the last step
                // shows a message.
                a.espera(() => a.Wizard.CurrentStepIndex == 7 && lblFinished.Text != "");
                Assert.Equal("The components were imported.", lblFinished.Text);

                CDatabaseQC qc = new CDatabaseQC(a.Database);
                qc.load();
                Assert.Equal("IEC 60617", qc.Normas[4].Descricao);
                EItem importado = qc.PastaRaiz.Itens.Last();
                Assert.StartsWith("Imported ", importado.Descricao);
                EItem motores = importado.Itens.Single();
                Assert.Equal("Motores", motores.Descricao);
                Assert.Equal(new[] { "W22:4:2", "W21:2:2" }, motores.Itens.Select(i => i.Descricao + ":" + i.Norma + ":" + i.Linguagem));

                // The unpack folder lives until Finish; closing the form must dispose it and
                // delete the folder.
                string tmp = a.PastaTemp;
                Assert.True(Directory.Exists(tmp));
                a.next();
                Assert.True(a.Form.IsDisposed);
                Assert.False(Directory.Exists(tmp));
            });
        }
    }
}
