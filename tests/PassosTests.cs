/*
 * Checks each wizard step in turn on fixture packages. It covers the dialog and the command line
 * filling the package box, the info labels for one or several packages, the tree's check
 * propagation and folder images, the standards grid and its combo, the language list, broken
 * packages and Back. Each test reaches its step with Next presses counted from the package step,
 * index 1; the last step is index 7.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QCImportLib.Entidades;
using Xunit;

namespace QCImportWizard.Tests
{
    /// <summary>
    /// Each step of the wizard, from the packages it is given to what it shows.
    /// </summary>
    public class PassosTests
    {
        [Fact]
        public void DialogTakesSeveralPackagesAndCancelKeepsThem()
        {
            string motores = Assistente.pacoteMotores();
            string cabos = Assistente.pacoteCabos();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores, cabos);
                TextBox box = a.controle<TextBox>("txtPckFileName");
                Assert.Equal(motores + ", " + cabos, box.Text);
                Assert.True(a.Wizard.NextButtonEnabled);

                // Cancelling the file dialog must keep the earlier choice and leave Next enabled.
                a.respondeDialogo(() => a.clica("btnSearchFileName"), d => d.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick());
                Assert.Equal(motores + ", " + cabos, box.Text);
                Assert.True(a.Wizard.NextButtonEnabled);

                a.next();
                // With more than one package every info label shows the same placeholder.
                Assert.All(new[] { "lblNameContent", "lblAuthorContent", "lblManufContent", "lblDescrContent" },
                    l => Assert.Equal("(several packages)", a.controle<Label>(l).Text));
            });
        }

        [Fact]
        public void CommandLineTakesTheLibpackFiles()
        {
            string motores = Assistente.pacoteMotores();
            string cabos = Assistente.pacoteCabos();
            // Runs this same test executable under mono with --linha, so Program.Main opens the
            // wizard with these arguments and prints the package box and the search button's
            // state.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Assembly.GetEntryAssembly().Location + "\" --linha \"" + motores + "\" \"" + cabos + "\" notes.txt");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process processo = Process.Start(info))
            {
                string saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                // Only the .libpack arguments reach the box, joined by comma and space, notes.txt
                // is left out, and the search button is disabled.
                Assert.Equal(motores + ", " + cabos + "|False", saida.Trim());
            }
        }

        [Fact]
        public void InfoShowsOnePackageWithNotInformed()
        {
            string motores = Assistente.pacoteMotores();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores);
                a.next();
                // A package without a description shows (not informed).
                Assert.Equal(new[] { "Motores WEG", "Ana", "WEG", "(not informed)" },
                    new[] { "lblNameContent", "lblAuthorContent", "lblManufContent", "lblDescrContent" }.Select(l => a.controle<Label>(l).Text));
            });
        }

        [Fact]
        public void TreeChecksChildrenAndParentsAndSwapsFolderImages()
        {
            string motores = Assistente.pacoteMotores();
            string cabos = Assistente.pacoteCabos();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores, cabos);
                a.next(2);
                TreeNode todos = a.controle<TreeView>("trvComponents").Nodes.Cast<TreeNode>().Single();
                Assert.Equal("All", todos.Text);
                Assert.Equal(new[] { "Motores WEG", "Cabos" }, todos.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode pacote = todos.Nodes[0];
                TreeNode pastaMotores = pacote.Nodes[0];
                Assert.Equal(new[] { "W22", "W21" }, pastaMotores.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Folders start with image 0 and items use 2; expanding a folder swaps it to 1,
                // collapsing back to 0.
                Assert.Equal(new[] { 0, 2 }, new[] { pastaMotores.ImageIndex, pastaMotores.Nodes[0].ImageIndex });

                pastaMotores.Expand();
                Assert.Equal(1, pastaMotores.ImageIndex);
                pastaMotores.Collapse();
                Assert.Equal(0, pastaMotores.ImageIndex);

                // Checking a folder checks each child node and sets Marcado on the EItem in its
                // Tag.
                pastaMotores.Checked = true;
                Assert.True(pastaMotores.Nodes.Cast<TreeNode>().All(n => n.Checked && ((EItem)n.Tag).Marcado));
                // A parent is checked only when all its children are: the package after both
                // folders, never All while the second package is unchecked, and unchecking one
                // item unchecks its folder and package.
                Assert.False(pacote.Checked);
                pacote.Nodes[1].Checked = true;
                Assert.True(pacote.Checked);
                Assert.False(todos.Checked);
                pastaMotores.Nodes[0].Checked = false;
                Assert.False(pastaMotores.Checked);
                Assert.False(pacote.Checked);
            });
        }

        [Fact]
        public void GridHasARowPerDistinctStandardAndOpensItsCombo()
        {
            string motores = Assistente.pacoteMotores();
            string cabos = Assistente.pacoteCabos();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores, cabos);
                a.next(3);
                DataGridView grid = a.controle<DataGridView>("dtGvNormas");
                // One row per distinct source standard across both packages, each combo starting
                // on the first destination standard.
                Assert.Equal(new[] { "IEC 60617", "DIN 40900", "NBR 5444" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].FormattedValue));
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("IEC 60617", r.Cells[2].FormattedValue));
                Assert.Equal(3, ((System.Data.DataTable)((DataGridViewComboBoxColumn)grid.Columns[2]).DataSource).Rows.Count);

                grid.CurrentCell = grid.Rows[1].Cells[2];
                // Making a combo cell current opens its list at once.
                Assert.True(((ComboBox)grid.EditingControl).DroppedDown);
            });
        }

        [Fact]
        public void LanguageListsTheActivatedOnesOnceWithTheRegistrysSelected()
        {
            string motores = Assistente.pacoteMotores();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores);
                a.next(4);
                a.clica("btnBack");
                // Going back and forward again reloads the list, which must still hold each
                // language once.
                a.next();
                ComboBox combo = a.controle<ComboBox>("cmbBoxLangs");
                Assert.Equal(new[] { "English", "Português" }, combo.Items.Cast<ELinguagem>().Select(l => l.Descricao));
                // Registry language 2 selects English.
                Assert.Equal("English", combo.Text);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BrokenPackageEndsOnTheLastStep(bool pZip)
        {
            // Not a zip, it fails on unpacking; a zip with a broken qc.xml fails building the tree.
            string ruim = pZip ? Assistente.criaPacote("ruim.libpack", "<pacote/>", "<qc><norma key=\"1\" descricao=\"X\"/>")
                : Path.Combine(Path.GetTempPath(), "ruim.libpack");
            if (!pZip)
                File.WriteAllText(ruim, "not a zip");
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(ruim);
                // Both broken packages end on the last step with the error message, after one or
                // two Next presses.
                a.next(pZip ? 2 : 1);
                Assert.Equal(7, a.Wizard.CurrentStepIndex);
                Assert.Equal("The import could not be completed.", a.controle<Label>("lblFinished").Text);
                a.next();
                Assert.True(a.Form.IsDisposed);
            });
        }

        [Fact]
        public void BackGoesBackOneStepEachTime()
        {
            string motores = Assistente.pacoteMotores();
            Assistente.executa(2, a =>
            {
                a.next();
                a.escolhePacotes(motores);
                a.next(4);
                // From the language step, index 5, each Back moves one step down; Back turns off
                // only at the start, and Next stays enabled since a package is chosen.
                for (int passo = 4; passo >= 0; passo--)
                {
                    a.clica("btnBack");
                    Assert.Equal(passo, a.Wizard.CurrentStepIndex);
                    Assert.Equal(passo > 0, a.Wizard.BackButtonEnabled);
                    Assert.True(a.Wizard.NextButtonEnabled);
                }
            });
        }
    }
}
