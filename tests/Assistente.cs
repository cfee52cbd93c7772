using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using WizardBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QCImportWizard.Tests
{
    /// <summary>
    /// Runs FrmWizard as Program creates it, shown on the test run's UI thread, with registro.xml
    /// beside the program pointing at a fresh copy of the sample database; the tests press the
    /// wizard's own buttons.
    /// </summary>
    internal sealed class Assistente
    {
        #region Attributes

        public static readonly string PastaPrograma = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly BlockingCollection<Action> _fila = criaThreadUI();

        #endregion

        #region Properties

        public FrmWizard Form { get; private set; }

        public WizardControl Wizard { get; private set; }

        public string Database { get; private set; }

        /// <summary>
        /// The form's temp folder, where it unpacks the packages.
        /// </summary>
        public string PastaTemp
        {
            get { return (string)typeof(FrmWizard).GetField("_tmpPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
        }

        #endregion

        #region Methods

        public static void executa(int pLinguagemQC, Action<Assistente> pTeste)
        {
            emThreadUI(() =>
            {
                Assistente assistente = new Assistente(pLinguagemQC);
                try
                {
                    pTeste(assistente);
                }
                finally
                {
                    assistente.Form.Dispose();
                }
            });
        }

        /// <summary>
        /// Runs pAcao on the one UI thread of the test run, as Application.Run would run the
        /// program: Mono's WindowsFormsSynchronizationContext posts to the thread that first made
        /// one, so every form of the run must live on that thread.
        /// </summary>
        public static void emThreadUI(Action pAcao)
        {
            Exception erro = null;
            using (ManualResetEventSlim fim = new ManualResetEventSlim())
            {
                _fila.Add(() =>
                {
                    try
                    {
                        pAcao();
                    }
                    catch (Exception ex)
                    {
                        erro = ex;
                    }
                    fim.Set();
                });
                fim.Wait();
            }
            if (erro != null)
            {
                ExceptionDispatchInfo.Capture(erro).Throw();
            }
        }

        private static BlockingCollection<Action> criaThreadUI()
        {
            BlockingCollection<Action> fila = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action acao in fila.GetConsumingEnumerable())
                {
                    acao();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return fila;
        }

        private Assistente(int pLinguagemQC)
        {
            Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.Copy(Path.Combine(PastaPrograma, "Database", "qc.xml"), Database);
            escreveRegistro(Database, pLinguagemQC);
            Form = new FrmWizard();
            Form.Show();
            Wizard = controle<WizardControl>("wizardControl2");
            Application.DoEvents();
        }

        public static void escreveRegistro(string pDatabase, int pLinguagemQC)
        {
            File.WriteAllText(Path.Combine(PastaPrograma, "registro.xml"),
                "<registro><DatabaseLocal>" + pDatabase + "</DatabaseLocal><LinguagemQC>" + pLinguagemQC
                + "</LinguagemQC><LinguageCorrenteLib>2</LinguageCorrenteLib></registro>");
        }

        /// <summary>
        /// Motores: standards 1 and 7, folders Motores (W22 in 1, W21 in 7) and Sensores (Sensor
        /// in 7), an empty description.
        /// </summary>
        public static string pacoteMotores()
        {
            return criaPacote("motores.libpack", "<pacote><nome>Motores WEG</nome><autor>Ana</autor><fabricante>WEG</fabricante><descricao/></pacote>",
                "<qc><norma key=\"1\" descricao=\"IEC 60617\"/><norma key=\"7\" descricao=\"DIN 40900\"/>"
                + "<pasta descricao=\"Pacote\"><pasta descricao=\"Motores\"><item descricao=\"W22\" norma=\"1\" linguagem=\"1\"/>"
                + "<item descricao=\"W21\" norma=\"7\" linguagem=\"1\"/></pasta><pasta descricao=\"Sensores\">"
                + "<item descricao=\"Sensor\" norma=\"7\" linguagem=\"1\"/></pasta></pasta></qc>");
        }

        /// <summary>
        /// Cabos: standards 1 and 2, one item in its root folder.
        /// </summary>
        public static string pacoteCabos()
        {
            return criaPacote("cabos.LIBPACK", "<pacote><nome>Cabos</nome></pacote>",
                "<qc><norma key=\"1\" descricao=\"IEC 60617\"/><norma key=\"2\" descricao=\"NBR 5444\"/>"
                + "<pasta descricao=\"Pacote\"><item descricao=\"Cabo\" norma=\"2\" linguagem=\"1\"/></pasta></qc>");
        }

        /// <summary>
        /// A .libpack as a user makes it: a zip of pacote.xml and qc.xml.
        /// </summary>
        public static string criaPacote(string pNome, string pPacoteXml, string pQcXml)
        {
            string caminho = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), pNome);
            Directory.CreateDirectory(Path.GetDirectoryName(caminho));
            using (ZipArchive zip = ZipFile.Open(caminho, ZipArchiveMode.Create))
            {
                escreveEntrada(zip, "pacote.xml", pPacoteXml);
                escreveEntrada(zip, "qc.xml", pQcXml);
            }
            return caminho;
        }

        private static void escreveEntrada(ZipArchive pZip, string pNome, string pTexto)
        {
            using (StreamWriter writer = new StreamWriter(pZip.CreateEntry(pNome).Open()))
            {
                writer.Write(pTexto);
            }
        }

        public T controle<T>(string pNome) where T : Control
        {
            return (T)Form.Controls.Find(pNome, true).Single();
        }

        public void clica(string pBotao)
        {
            controle<Button>(pBotao).PerformClick();
            Application.DoEvents();
        }

        public void next(int pVezes = 1)
        {
            for (int i = 0; i < pVezes; i++)
            {
                clica("btnNext");
            }
        }

        /// <summary>
        /// Pumps messages until pCondicao holds, or fails after 20 seconds.
        /// </summary>
        public void espera(Func<bool> pCondicao)
        {
            DateTime limite = DateTime.Now.AddSeconds(20);
            while (!pCondicao())
            {
                Assert.True(DateTime.Now < limite, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs pAcao on the next modal window (a message box or a file dialog) that pClique opens.
        /// </summary>
        public void respondeDialogo(Action pClique, Action<Form> pAcao)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialogo = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form);
                if (dialogo != null)
                {
                    timer.Stop();
                    pAcao(dialogo);
                }
            };
            timer.Start();
            pClique();
            timer.Dispose();
        }

        /// <summary>
        /// Picks packages with the "..." button's dialog, typing their paths as a user would.
        /// </summary>
        public void escolhePacotes(params string[] pCaminhos)
        {
            respondeDialogo(() => clica("btnSearchFileName"), dialogo =>
            {
                dialogo.Controls.OfType<ComboBox>().ElementAt(1).Text = string.Join(" ", pCaminhos.Select(c => "\"" + c + "\""));
                dialogo.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
        }

        #endregion
    }
}
