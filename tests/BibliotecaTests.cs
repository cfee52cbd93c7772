/*
 * Exercises the library classes directly, without the wizard form. Packages are unpacked from the
 * motors fixture into fresh temp folders. Each test that writes gets its own copy of the program's
 * Database/qc.xml, and items are found by walking folder descriptions. The importer tests mark
 * items in a source package database, run CImportador against a destination copy, then inspect or
 * reload the destination. The other tests cover repeated unpacking, registry paths and the tree
 * built from a package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QCImportLib;
using QCImportLib.Database;
using QCImportLib.Entidades;
using QCImportLib.Registro;
using Xunit;

namespace QCImportWizard.Tests
{
    /// <summary>
    /// The rules of QCImportLib that the wizard's jobs rest on, on files written to a temp folder.
    /// </summary>
    public class BibliotecaTests
    {
        private static CPacote abrePacote(string pTmp)
        {
            // Unpacks the fixture into pTmp first and only then loads its database, so QC is ready
            // for the caller.
            CPacote pacote = new CPacote(Assistente.pacoteMotores(), null);
            pacote.descompact(pTmp);
            pacote.loadDatabase();
            return pacote;
        }

        private static string novaPasta()
        {
            // A GUID in N format gives a new name under the temp folder on each call; nothing is
            // created here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        private static string copiaDatabase()
        {
            string caminho = novaPasta() + ".xml";
            // Each test imports into its own copy, so the program's qc.xml is left as it is;
            // File.Copy without overwrite throws if the target already exists.
            File.Copy(Path.Combine(Assistente.PastaPrograma, "Database", "qc.xml"), caminho);
            return caminho;
        }

        private static CDatabaseQC carrega(string pCaminho)
        {
            CDatabaseQC qc = new CDatabaseQC(pCaminho);
            qc.load();
            return qc;
        }

        private static EItem item(EItem pPasta, params string[] pCaminho)
        {
            // Walks down one level per name from pPasta: with (root, "Motores", "W22") it takes
            // the single child described Motores, then its single child W22. Single throws when a
            // name is missing or repeated at a level, so a wrong tree fails the test.
            return pCaminho.Aggregate(pPasta, (pasta, nome) => pasta.Itens.Single(i => i.Descricao == nome));
        }

        [Fact]
        public void ImporterCopiesMarkedItemsInTheirFoldersAndSaves()
        {
            CDatabaseQC origem = abrePacote(novaPasta()).QC;
            // The source root's description becomes the name of the folder the import creates,
            // which is then looked up in the saved file.
            origem.PastaRaiz.Descricao = "Imported agora";
            item(origem.PastaRaiz, "Motores", "W22").Marcado = true;
            item(origem.PastaRaiz, "Motores", "W21").Marcado = true;
            item(origem.PastaRaiz, "Sensores", "Sensor").Marcado = true;
            string caminho = copiaDatabase();
            CDatabaseQC destino = carrega(caminho);

            // Maps source standard 1 to destination standard 3 and imports with language 2;
            // unmapped standards are expected to be added.
            new CImportador(origem, destino, new Dictionary<int, int> { { 1, 3 } }, 2).importaPacote();

            // Reloading from disk checks that importaPacote saved the file, not only the in-memory
            // destination.
            CDatabaseQC salvo = carrega(caminho);
            // The destination has keys 1 to 3, so the unmapped source standard is appended as key
            // 4 with its description.
            Assert.Equal(new[] { 1, 2, 3, 4 }, salvo.Normas.Keys);
            Assert.Equal("DIN 40900", salvo.Normas[4].Descricao);
            EItem importado = item(salvo.PastaRaiz, "Imported agora");
            // W22's standard was mapped to 3 while W21 and Sensor get the new key 4; all take the
            // importer's language, in source order.
            Assert.Equal(new[] { "W22:3:2", "W21:4:2" }, item(importado, "Motores").Itens.Select(i => i.Descricao + ":" + i.Norma + ":" + i.Linguagem));
            Assert.Equal(new[] { "Sensor:4:2" }, item(importado, "Sensores").Itens.Select(i => i.Descricao + ":" + i.Norma + ":" + i.Linguagem));
            // The destination's own Motores folder keeps its single item, so imported items go
            // under the new folder and are not merged by name.
            Assert.Equal("Motor trifásico", item(salvo.PastaRaiz, "Motores").Itens.Single().Descricao);
        }

        [Fact]
        public void ImporterSkipsFoldersWithoutMarkedItems()
        {
            CDatabaseQC origem = abrePacote(novaPasta()).QC;
            item(origem.PastaRaiz, "Sensores", "Sensor").Marcado = true;
            CDatabaseQC destino = carrega(copiaDatabase());

            // With 7 mapped to 1 the test expects no new standard, so the count stays at the
            // destination's three.
            new CImportador(origem, destino, new Dictionary<int, int> { { 7, 1 } }, 1).importaPacote();

            // The new folder is the root's last child, and Motores, with nothing marked, must not
            // appear in it.
            Assert.Equal(new[] { "Sensores" }, destino.PastaRaiz.Itens.Last().Itens.Select(i => i.Descricao));
            Assert.Equal(3, destino.Normas.Count);
        }

        [Fact]
        public void PackageUnpacksTwiceIntoTheSameFolderAndReadsItsInfo()
        {
            string tmp = novaPasta();
            CPacote pacote = abrePacote(tmp);
            // A second unpack into the same folder must succeed over the files the first one left
            // there.
            pacote.descompact(tmp);
            pacote.loadInfoPackage();
            Assert.Equal(new[] { "Motores WEG", "Ana", "WEG", "" }, new[] { pacote.Name, pacote.Author, pacote.Manufacturer, pacote.Description });
        }

        [Fact]
        public void RegistryTakesARelativeDatabasePathFromTheProgramFolder()
        {
            // A relative path is written; getDatabaseLocal is expected to join it to the program
            // folder.
            Assistente.escreveRegistro("Database/qc.xml", 1);
            CRegistro registro = new CRegistroXml();
            registro.load();
            Assert.Equal(Path.Combine(Assistente.PastaPrograma, "Database/qc.xml"), registro.getDatabaseLocal());
            Assert.Equal(new[] { 1, 2 }, new[] { registro.LinguagemQC, registro.LinguageCorrenteLib });
        }

        [Fact]
        public void TreeNodesCarryThePackagesOwnItems()
        {
            CDatabaseQC qc = abrePacote(novaPasta()).QC;
            // WinForms controls belong to the thread that makes them, so the tree is built and
            // checked inside emThreadUI.
            Assistente.emThreadUI(() =>
            {
                TreeView tree = new TreeView();
                new CMontadoraTree(tree, "All").montaTree(qc, "Motores WEG");
                TreeNode pacote = tree.Nodes.Cast<TreeNode>().Single().Nodes.Cast<TreeNode>().Single();
                Assert.Same(qc.PastaRaiz, pacote.Tag);
                // Tags hold the package database's own EItem objects, so ticking a node can mark
                // the item the importer reads.
                Assert.Same(item(qc.PastaRaiz, "Sensores", "Sensor"), pacote.Nodes[1].Nodes[0].Tag);

                // A new CMontadoraTree on the same TreeView is expected to leave the root with no
                // package nodes.
                new CMontadoraTree(tree, "All");
                Assert.Empty(tree.Nodes[0].Nodes);
            });
        }
    }
}
