/*
 * Walks the user through importing one or more .libpack packages into the local database, using a
 * wizard control whose steps are filled in here. The constructor reads the registry, localizes
 * every caption and starts loading the local database on a separate thread. The Next handler then
 * dispatches on the current step index: package paths are unpacked into a timestamped temp folder,
 * their contents fill a checkable tree, and their norms fill a grid that maps each package norm to
 * a database norm. The load thread is joined before that grid is built, since the grid and the
 * language combo read the database. The last choice starts a BackgroundWorker that imports each
 * package, and any exception ends the wizard with a localized message; Finish releases the
 * database and worker and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QCImportLib;
using QCImportLib.Database;
using QCImportLib.Entidades;
using QCImportLib.Exceptions;
using QCImportLib.Registro;
using WizardBase;
using System.ComponentModel;
using System.Threading;

namespace QCImportWizard
{
    public partial class FrmWizard : Form
    {
        /// <summary>
        /// Created in the constructor and filled by _tLoadBancoLocal, so its norms and languages
        /// are only read after that thread has been joined.
        /// </summary>
        private CDatabaseQC _databaseQC;
        private CRegistro _registro;
        private CMensagens _mensagens;
        private BackgroundWorker _workerImp;
        /// <summary>
        /// Runs _databaseQC.load from the constructor onward; it is joined before the norm grid is
        /// built and again on Finish.
        /// </summary>
        private Thread _tLoadBancoLocal;

        /// <summary>
        /// Paths from the file dialog or the command line; only paths are kept here, and the
        /// packages are opened when leaving the selection step.
        /// </summary>
        private List<string> _lstStrCaminhosPacotes;
        /// <summary>
        /// Replaced with a new list each time carregaPacote runs, so pressing Back and then Next
        /// rebuilds it.
        /// </summary>
        private List<CPacote> _lstPacotesImportar;

        /// <summary>
        /// Read from the combo on the UI thread before the import starts, so the worker only reads
        /// this field.
        /// </summary>
        private ELinguagem _langSelecionada;

        /// <summary>
        /// Per-run folder the packages are unpacked into; Finish deletes it together with its
        /// contents.
        /// </summary>
        private string _tmpPath;

        private Telas telaAtual;
        /// <summary>
        /// Set while a check change spreads through the tree, so the AfterCheck events raised by
        /// that spreading do nothing.
        /// </summary>
        private bool bAtualizando;

        public FrmWizard()
        {
            InitializeComponent();
            _lstStrCaminhosPacotes = new List<string>();
            // Built from the system temp path, the product name, "tmp" and a yyyyMMddHHmmss stamp
            // taken once here, so every package of this run shares one folder.
            _tmpPath = Path.GetTempPath() + Application.ProductName + "tmp" + DateTime.Now.ToString("yyyyMMddHHmmss") + "//";

            // The registry must load first, because both the message language and the local
            // database path below come from it.
            carregaRegistro();
            carregaLinguagem();

            // Only constructed here; its data loads on the thread started next, so the form can be
            // shown while loading goes on.
            _databaseQC = new CDatabaseQC(_registro.getDatabaseLocal());

            // iniciando thread de carregmento do banco local;
            _tLoadBancoLocal = new Thread(_databaseQC.load);
            _tLoadBancoLocal.Start();
        }


        #region Steps

        #region Passo 1

        /// <summary>
        /// Passo 1, prepara a tela de seleção do pacote
        /// </summary>
        private void stepInicio()
        {
            // Shows any paths already gathered, for example from the command line, and enables
            // Next only if there is at least one.
            iniciaStepPack();
        }
        #endregion

        #region Passo 2

        /// <summary>
        /// Passo2 Carrega pacote
        /// </summary>
        private void stepEscolhaPacote()
        {
            // Unpacks and reads every chosen package; an exception here reaches the Next handler's
            // catches and ends the wizard.
            carregaPacote();
        }
        #endregion

        #region Passo 3

        /// <summary>
        /// Passo 3, monta a árvore de componentes dos pacotes
        /// </summary>
        private void stepInfoPacote()
        {
            // Forces the tree step to repaint before the packages load. A failure in this step
            // reaches the Next handler's catches, which end the wizard with the error's message.
            wizardControl2.WizardSteps[3].Update();
            CMontadoraTree cMontTree = new CMontadoraTree(trvComponents, _mensagens.getMessage(TipoMensagens.Folders.All));

            // Each package's database is loaded before its branch is built, so montaTree sees its
            // contents; one builder fills the tree for all packages.
            foreach (var pacote in _lstPacotesImportar)
            {
                pacote.loadDatabase();
                cMontTree.montaTree(pacote.QC, pacote.Name);
            }
        }
        #endregion

        #region Passo 4

        /// <summary>
        /// passo 4, aguarda o banco local e carrega o grid de normas
        /// </summary>
        private void stepEscolhaItens()
        {
            setCursorWait();
            // Blocks the UI thread, under a wait cursor, until the local database has loaded;
            // every later step and the worker read _databaseQC.
            _tLoadBancoLocal.Join();
            setCursorNormal();
            carregarDataGridNormas();

        }
        #endregion

        #region Passo 5

        /// <summary>
        /// Passo 5, carrega combo de idiomas.
        /// </summary>
        private void stepEscolhaLinguagem()
        {
            carregaCombosInfo();
        }
        #endregion

        #region Passo 6

        /// <summary>
        ///  passo 6, Atualiza informações para gravar dentro do banco
        /// </summary>
        private void stepEscolhaInfo()
        {
            // The same text, the Imported message plus the current time, becomes the root folder
            // description of every package in this run.
            string descr = _mensagens.getMessage(TipoMensagens.Folders.Imported) + " " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            foreach (var pacote in _lstPacotesImportar)
            {
                pacote.QC.PastaRaiz.Descricao = descr;
            }
            // Read here because the combo belongs to the UI thread; the worker uses this field
            // instead.
            _langSelecionada = (ELinguagem) cmbBoxLangs.SelectedItem;

            _workerImp = new BackgroundWorker();
            _workerImp.DoWork += _workerImp_DoWork;
            _workerImp.RunWorkerCompleted += _workerImp_RunWorkerCompleted;
            // The package list travels as the worker argument; the completed event is handled back
            // on this thread and moves the wizard to its last step.
            _workerImp.RunWorkerAsync(_lstPacotesImportar);
            // Disables Back, Next and Cancel so the user cannot leave the import step while the
            // worker runs.
            iniciaStepImp();
        }
        #endregion

        #endregion

        #region Eventos

        private void wizardControl2_NextButtonClick(object sender, GenericCancelEventArgs<WizardControl> tArgs)
        {
            // Each case does the work for the step being left and readies the next one; for
            // example, leaving Inicio prepares the package step and leaving EscolhaInfo starts the
            // import.
            telaAtual = (Telas)wizardControl2.CurrentStepIndex;

            try
            {
                switch ((Telas)wizardControl2.CurrentStepIndex)
                {
                    case Telas.Inicio:
                        stepInicio();
                        break;
                    case Telas.EscolhaPacote:
                        stepEscolhaPacote();
                        break;
                    case Telas.InfoPacote:
                        stepInfoPacote();
                        break;
                    case Telas.EscolhaItens:
                        stepEscolhaItens();
                        break;
                    case Telas.EscolhaLinguagem:
                        stepEscolhaLinguagem();
                        break;
                    case Telas.EscolhaInfo:
                        stepEscolhaInfo();
                        break;
                    case Telas.Importacao:
                        break;
                    case Telas.Final:
                        break;
                    default:
                        break;
                }
            }
            catch (ImportWizardException error)
            {
                // Known errors end the wizard with the message tied to their Tipo; any other
                // exception becomes a default ImportWizardException.
                forcaFinal(error);
            }
            catch (Exception)
            {
                forcaFinal(new ImportWizardException());
            }
        }

        void _workerImp_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Goes straight to the last step whether the import succeeded or not.
            wizardControl2.CurrentStepIndex = wizardControl2.WizardSteps.Count - 1;
            wizardControl2.Update();

            iniciaStepFinish();
            // DoWork catches every exception and stores it in Result, so a non-null Result is an
            // ImportWizardException and null means success.
            if (e.Result != null)
                lblFinished.Text = _mensagens.getMessage(((ImportWizardException)e.Result).Tipo);
            else
                lblFinished.Text = _mensagens.getMessage(TipoMensagens.Messages.Finished);
        }

        void _workerImp_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                setCursorWait();


                // The list arrives as the worker argument.
                List<CPacote> lstPacotes = (List<CPacote>)e.Argument;

                // Maps a package norm key to the database norm key chosen for it; a checked row
                // showing package norm "3" and database norm "7" yields the entry 3 to 7.
                Dictionary<int, int> dicNorm = new Dictionary<int, int>();

                // The grid belongs to the UI thread, so it is read there.
                Invoke((MethodInvoker)delegate
                {
                    foreach (DataGridViewRow row in dtGvNormas.Rows)
                    {
                        // EditedFormattedValue includes a check change not yet committed, so a box
                        // ticked just before Next still counts; unchecked rows are left out and
                        // their norms get no mapping.
                        if ((bool)row.Cells[0].EditedFormattedValue)
                        {
                            DataGridViewComboBoxCell comboNormCell = (DataGridViewComboBoxCell)row.Cells[2];
                            DataGridViewComboBoxCell comboNormPckCell = (DataGridViewComboBoxCell)row.Cells[1];

                            // 10001 is the key CarregaComboCollumn gives its "<select>" row, and
                            // rows holding it are skipped; both calls in this form pass false, so
                            // that row is not added.
                            if (Convert.ToInt32(comboNormCell.Value) != 10001)
                            {
                                // The cells hold the strings stored in the DataTables, hence
                                // Convert.ToInt32; package norm keys are unique in the grid
                                // because getNormasPacotes drops repeated keys and that column is
                                // read-only.
                                dicNorm.Add(Convert.ToInt32(comboNormPckCell.Value), Convert.ToInt32(comboNormCell.Value));
                            }
                        }
                    }
                });

                foreach (var pacote in lstPacotes)
                {
                    // Every package is imported with the same mapping and language; an exception
                    // stops the loop, so later packages are not imported.
                    CImportador imp = new CImportador(pacote.QC, _databaseQC, dicNorm, _langSelecionada.Key);
                    imp.importaPacote();
                }

                setCursorNormal();
                e.Result = null;
            }
            catch (ImportWizardException error)
            {
                // Stored rather than rethrown so the completed handler can show the message for
                // its Tipo.
                e.Result = error;
            }
            catch
            {
                e.Result = new ImportWizardException();
            }
        }

        private void carregaCombosInfo()
        {
            #region Carrega Linguage para importar

            // Registry key of the language to preselect; if no activated language has it, nothing
            // is selected.
            int langCorrente = _registro.LinguageCorrenteLib;
            // Cleared first so that Back, then Next, does not list each language twice.
            cmbBoxLangs.Items.Clear();
            foreach (var lang in _databaseQC.Linguagens.Values)
            {
                // Only activated languages are offered.
                if (lang.Ativada)
                {
                    
                        cmbBoxLangs.Items.Add(lang);
                        // The combo is sorted, so the item just added is not always the last.
                        if (lang.Key == langCorrente)
                            cmbBoxLangs.SelectedItem = lang;
                    
                }
            }
            #endregion
        }

        private void carregarDataGridNormas()
        {
            //gambi comeco
            dtGvNormas.Columns[0].HeaderText = String.Empty;
            // Column 1 lists package norms and column 2 database norms; their headers come from
            // the message set.
            DataGridViewComboBoxColumn column =
                (DataGridViewComboBoxColumn)dtGvNormas.Columns[1];
            column.HeaderText = _mensagens.getMessage(TipoMensagens.Labels.PackageNorm);

            DataGridViewComboBoxColumn keyNormColumn =
                (DataGridViewComboBoxColumn)dtGvNormas.Columns[2];
            keyNormColumn.HeaderText = _mensagens.getMessage(TipoMensagens.Labels.BDNorm);
            //gambi fim

            Dictionary<int, ENorma> dicNormasPck = getNormasPacotes(_lstPacotesImportar);
            // Norms merged over all packages with repeats dropped; each becomes one grid row.
            DataTable dtNormasPck = CarregaComboCollumn(dicNormasPck, false);

            // Both combo columns bind to tables whose value member is "key" and display member
            // "desc"; the formatting handlers below rely on these names.
            column.DataSource = dtNormasPck;
            column.DisplayMember = dtNormasPck.Columns[1].ColumnName;
            column.ValueMember = dtNormasPck.Columns[0].ColumnName;

            DataTable dtNormasDb = CarregaComboCollumn(_databaseQC.Normas, false);
            keyNormColumn.DataSource = dtNormasDb;
            keyNormColumn.DisplayMember = dtNormasDb.Columns[1].ColumnName;
            keyNormColumn.ValueMember = dtNormasDb.Columns[0].ColumnName;


            // Cleared so that returning to this step does not add the rows twice.
            dtGvNormas.Rows.Clear();

            foreach (var norma in dicNormasPck.Values)
            {
                dtGvNormas.Rows.Add();
                DataGridViewRow dtr = dtGvNormas.Rows[dtGvNormas.Rows.Count - 1];
                // Stored as a string to match the string "key" column; CellFormatting then shows
                // its description.
                dtr.Cells[1].Value = norma.Key.ToString();
                // Each row starts on the first database norm; with no database norms Rows[0]
                // throws, and the Next handler turns that into the default error.
                dtr.Cells[2].Value = dtNormasDb.Rows[0]["key"];

            }

            dtGvNormas.Focus();
        }

        /// <summary>
        /// Carrega pacote selecionado no formulario
        /// </summary>
        public void carregaPacote()
        {
            // A fresh list each time, so the packages are opened anew whenever this step is left
            // by Next.
            _lstPacotesImportar = new List<CPacote>();
            foreach (string str in _lstStrCaminhosPacotes)
            {
                CPacote libpack = new CPacote(str, null);
                // Unpacked into the shared temp folder before its info is read.
                libpack.descompact(_tmpPath);
                libpack.loadInfoPackage();
                _lstPacotesImportar.Add(libpack);
            }

            // With exactly one package its fields are shown, null or empty ones as NotInformed;
            // with any other count, zero included, every field shows Varios.
            if (_lstPacotesImportar.Count == 1)
            {
                if (_lstPacotesImportar[0].Author == "" || _lstPacotesImportar[0].Author == null)
                    lblAuthorContent.Text = _mensagens.getMessage(TipoMensagens.Labels.NotInformed);
                else
                    lblAuthorContent.Text = _lstPacotesImportar[0].Author;

                if (_lstPacotesImportar[0].Description == "" || _lstPacotesImportar[0].Description == null)
                    lblDescrContent.Text = _mensagens.getMessage(TipoMensagens.Labels.NotInformed);
                else
                    lblDescrContent.Text = _lstPacotesImportar[0].Description;

                if (_lstPacotesImportar[0].Manufacturer == "" || _lstPacotesImportar[0].Manufacturer == null)
                    lblManufContent.Text = _mensagens.getMessage(TipoMensagens.Labels.NotInformed);
                else
                    lblManufContent.Text = _lstPacotesImportar[0].Manufacturer;

                if (_lstPacotesImportar[0].Name == "" || _lstPacotesImportar[0].Name == null)
                    lblNameContent.Text = _mensagens.getMessage(TipoMensagens.Labels.NotInformed);
                else
                    lblNameContent.Text = _lstPacotesImportar[0].Name;
            }
            else
            {
                lblDescrContent.Text = _mensagens.getMessage(TipoMensagens.Labels.Varios);
                lblManufContent.Text = _mensagens.getMessage(TipoMensagens.Labels.Varios);
                lblAuthorContent.Text = _mensagens.getMessage(TipoMensagens.Labels.Varios);
                lblNameContent.Text = _mensagens.getMessage(TipoMensagens.Labels.Varios);
            }
        }

        /// <summary>
        /// Carrega Registro via XML
        /// </summary>
        public void carregaRegistro()
        {
            CLog.getInstance().writeLog("Carregando registro...");
            // Registry read from XML; its values choose the message language, the local database
            // path and the language preselected later.
            _registro = new CRegistroXml();
            _registro.load();
            CLog.getInstance().writeLog("Registro carregado com sucesso...");
        }

        /// <summary>
        /// Metodo que carrega linguagem conforme a linguagem do QC
        /// </summary>
        public void carregaLinguagem()
        {
            // Carrega linguagem

            CLog.getInstance().writeLog("Carregando linguagem");
            // The value 1 picks the Br message set and any other value the En set; load must run
            // before any getMessage call.
            if (_registro.LinguagemQC == 1)
                _mensagens = new CMensagensBr();
            else
                _mensagens = new CMensagensEn();
            _mensagens.load();

            // Carrega wizardControl2
            wizardControl2.NextButtonText = _mensagens.getMessage(TipoMensagens.Buttons.Next);
            wizardControl2.CancelButtonText = _mensagens.getMessage(TipoMensagens.Buttons.Cancel);
            wizardControl2.FinishButtonText = _mensagens.getMessage(TipoMensagens.Buttons.Finish);
            wizardControl2.BackButtonText = _mensagens.getMessage(TipoMensagens.Buttons.Back);
            
            // The caption is the Title message plus the product version; the step captions below
            // are set by index, following the WizardSteps order from InitializeComponent, where
            // index 7 is the finish step titled through lblFinishTitle.
            this.Text = _mensagens.getMessage(TipoMensagens.Forms.Title) + " " + this.ProductVersion;
            
            ((StartStep)wizardControl2.WizardSteps[0]).Title = _mensagens.getMessage(TipoMensagens.Steps.Start, TipoMensagens.Text.Title);
            ((StartStep)wizardControl2.WizardSteps[0]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.Start, TipoMensagens.Text.Subtitle);


            ((IntermediateStep)wizardControl2.WizardSteps[1]).Title = _mensagens.getMessage(TipoMensagens.Steps.BrowsePackage, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[1]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.BrowsePackage, TipoMensagens.Text.Subtitle);


            ((IntermediateStep)wizardControl2.WizardSteps[2]).Title = _mensagens.getMessage(TipoMensagens.Steps.InfoPackage, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[2]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.InfoPackage, TipoMensagens.Text.Subtitle);

            ((IntermediateStep)wizardControl2.WizardSteps[3]).Title = _mensagens.getMessage(TipoMensagens.Steps.SelectItems, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[3]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.SelectItems, TipoMensagens.Text.Subtitle);

            ((IntermediateStep)wizardControl2.WizardSteps[4]).Title = _mensagens.getMessage(TipoMensagens.Steps.SelectStandard, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[4]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.SelectStandard, TipoMensagens.Text.Subtitle);

            ((IntermediateStep)wizardControl2.WizardSteps[5]).Title = _mensagens.getMessage(TipoMensagens.Steps.SelectLanguage, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[5]).Subtitle = _mensagens.getMessage(TipoMensagens.Steps.SelectLanguage, TipoMensagens.Text.Subtitle);

            ((IntermediateStep)wizardControl2.WizardSteps[6]).Title = _mensagens.getMessage(TipoMensagens.Steps.ImportingItems, TipoMensagens.Text.Title);
            ((IntermediateStep)wizardControl2.WizardSteps[6]).Subtitle = "";


            // The finish title always uses the FinishedSuccess text; errors and cancels differ
            // only in lblFinished.
            lblFinishTitle.Text = _mensagens.getMessage(TipoMensagens.Steps.FinishedSuccess, TipoMensagens.Text.Title);

            // Carrega labels
            CLog.getInstance().writeLog("Carregando labels");
            lblTxtSelectFile.Text = _mensagens.getMessage(TipoMensagens.Labels.SelectPackage);
            lblName.Text = _mensagens.getMessage(TipoMensagens.Labels.Name);
            lblDescr.Text = _mensagens.getMessage(TipoMensagens.Labels.Description);
            lblAuthor.Text = _mensagens.getMessage(TipoMensagens.Labels.Author);
            lblManuf.Text = _mensagens.getMessage(TipoMensagens.Labels.Manufacturer);
            lblLang.Text = _mensagens.getMessage(TipoMensagens.Labels.SelectLanguage);
            lblItens.Text = _mensagens.getMessage(TipoMensagens.Labels.SelectSymbols);

            CLog.getInstance().writeLog("Fim linguagem");
        }

        private void btnSearchFileName_Click(object sender, EventArgs e)
        {
            // Several files may be picked, filtered to *.libpack.
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.SupportMultiDottedExtensions = false;
            dialog.DefaultExt = "libpack";
            dialog.Filter = "libpack(*.libpack)|*.libpack";
            dialog.Multiselect = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Cleared only when the dialog is confirmed, so a cancelled dialog keeps the
                // earlier choice.
                _lstStrCaminhosPacotes.Clear();
                foreach (var file in dialog.FileNames)
                {
                    // Paths that no longer exist are dropped; if none remain, Next is disabled.
                    if (File.Exists(file))
                    {
                        _lstStrCaminhosPacotes.Add(file);
                    }
                }

                if (_lstStrCaminhosPacotes.Count > 0)
                {
                    wizardControl2.NextButtonEnabled = true;
                }
                else
                {
                    wizardControl2.NextButtonEnabled = false;
                }
            }

            // Runs even after a cancelled dialog, redisplaying the kept paths joined by ", ".
            txtPckFileName.Text = string.Join(", ", _lstStrCaminhosPacotes.ToArray());
        }

        // Função para marcar os filhos
        private void CheckNodes(System.Windows.Forms.TreeNode pobjNode, bool pbnlCheck)
        {
            // Recurses through all descendants, keeping each node's check box and its
            // EItem.Marcado equal; the AfterCheck events this raises are ignored because
            // bAtualizando is set.
            foreach (System.Windows.Forms.TreeNode objTreeNode in pobjNode.Nodes)
            {
                objTreeNode.Checked = pbnlCheck;
                ((EItem)objTreeNode.Tag).Marcado = pbnlCheck;
                CheckNodes(objTreeNode, pbnlCheck);
            }
        }

        private void trvComponents_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Guards against re-entry, since setting Checked in CheckNodes and checkNodesParent
            // raises AfterCheck again.
            if (!bAtualizando)
            {
                bAtualizando = true;
                ((EItem)e.Node.Tag).Marcado = e.Node.Checked;
                CheckNodes(e.Node, e.Node.Checked);
                // After the children follow the node, its ancestors are recomputed from the bottom
                // up.
                checkNodesParent(e.Node, true);
                bAtualizando = false;
            }
        }

        private void checkNodesParent(System.Windows.Forms.TreeNode pNode, bool pBlnCheck)
            {

            if (pNode.Parent != null)
            {
                // A parent is checked only when all its children are; children checked, checked
                // and unchecked leave it unchecked, and its own parent is then recomputed the same
                // way up to the root.
                bool marcados = true;
                for (TreeNode tn = pNode.Parent.FirstNode; tn != null; tn = tn.NextNode)
                {
                    marcados &= tn.Checked;
                }

                ((EItem)pNode.Parent.Tag).Marcado = marcados;
                pNode.Parent.Checked = marcados;
                checkNodesParent(pNode.Parent, marcados);
            }
        }


        private void forcaFinal(ImportWizardException pError)
        {
            // Turns the error's Tipo into its localized message.
            goToFinal(_mensagens.getMessage(pError.Tipo));
        }


        private void goToFinal(string pMsg)
        {
            // Back and Cancel are disabled before the jump.
            iniciaStepFinish();

            // Moves to the step before the last, with lblFinished carrying the message.
            wizardControl2.CurrentStepIndex = wizardControl2.WizardSteps.Count - 2;
            lblFinished.Text = pMsg;
        }

        private void wizardControl2_CancelButtonClick(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show(
                    _mensagens.getMessage(TipoMensagens.Messages.CancelConfirm), this.Text,
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // On Yes the wizard jumps to the last step with Cancel hidden; on No nothing
                // changes.
                wizardControl2.CurrentStepIndex = wizardControl2.WizardSteps.Count - 1;
                iniciaStepFinish();
                lblFinished.Text = _mensagens.getMessage(TipoMensagens.Messages.Canceled);
            }
        }

        private void trvComponents_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Only Subitem nodes switch between their expanded and normal images; other nodes keep
            // theirs.
            if (((EItem)e.Node.Tag).Tipo == Tipo.Subitem)
                e.Node.ImageIndex = ((EItem)e.Node.Tag).ImagemExpandido;
        }

        private void trvComponents_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (((EItem)e.Node.Tag).Tipo == Tipo.Subitem)
                e.Node.ImageIndex = ((EItem)e.Node.Tag).Imagem;
        }

        private void trvComponents_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        private void trvComponents_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Keeps the selected image equal to the current one, so selecting a Subitem node keeps
            // its expanded or collapsed image.
            if (((EItem)e.Node.Tag).Tipo == Tipo.Subitem)
                e.Node.SelectedImageIndex = e.Node.ImageIndex;
        }

        private void wizardControl2_FinishButtonClick(object sender, EventArgs e)
        {
            if (_databaseQC != null)
            {
                // After an early Cancel the load started in the constructor may still be running.
                _tLoadBancoLocal.Join();
                // Released only once loading has stopped.
                _databaseQC.dispose();
            }
            if (_workerImp != null)
            {
                _workerImp.Dispose();
            }

            try
            {
                // Deletion is recursive; any failure is only logged and does not stop the form
                // from closing.
                if (Directory.Exists(_tmpPath))
                {
                    Directory.Delete(_tmpPath, true);
                }
            }
            catch (Exception)
            {
                CLog.getInstance().writeLog("Não apagou a pasta temp: " + _tmpPath);
            }
            this.Close();
        }

        private void iniciaStepStart()
        {
            wizardControl2.BackButtonEnabled = false;
            wizardControl2.NextButtonEnabled = true;
        }

        private void iniciaStepImp()
        {
            lblImporting.Text = _mensagens.getMessage(TipoMensagens.Labels.Importing);
            wizardControl2.BackButtonEnabled = false;
            wizardControl2.NextButtonEnabled = false;
            wizardControl2.CancelButtonEnabled = false;
        }
        private void iniciaStepPack()
        {
            if (_lstStrCaminhosPacotes.Count > 0)
            {
                txtPckFileName.Text = string.Join(", ", _lstStrCaminhosPacotes.ToArray());
                // With paths already known, the browse button is disabled so the gathered list is
                // kept.
                btnSearchFileName.Enabled = false;
                wizardControl2.NextButtonEnabled = true;
                wizardControl2.BackButtonEnabled = true;
            }
            else
            {
                // Without paths Next stays disabled until the dialog returns at least one existing
                // file.
                txtPckFileName.Text = "";
                wizardControl2.NextButtonEnabled = false;
                wizardControl2.BackButtonEnabled = true;
            }
        }
        private void iniciaStepIntermediate()
        {
            wizardControl2.NextButtonEnabled = true;
            wizardControl2.BackButtonEnabled = true;
            wizardControl2.CancelButtonEnabled = true;
        }
        private void iniciaStepFinish()
        {
            wizardControl2.BackButtonEnabled = false;
            // Next stays enabled while Back is disabled and Cancel hidden.
            wizardControl2.NextButtonEnabled = true;
            wizardControl2.CancelButtonEnabled = false;
            wizardControl2.CancelButtonVisible = false;
        }

        private void wizardControl2_BackButtonClick(object sender, CancelEventArgs e)
        {
            // Back leaves the current step for the one before it, which becomes telaAtual, so
            // that Back pressed again goes back one more step.
            telaAtual = (Telas)(wizardControl2.CurrentStepIndex - 1);
            // Switches on the step being left: from EscolhaPacote the start step's buttons are
            // restored, from InfoPacote the package step's.
            switch ((Telas)wizardControl2.CurrentStepIndex)
            {
                case Telas.EscolhaPacote:
                    iniciaStepStart();
                    break;
                case Telas.InfoPacote:
                    iniciaStepPack();
                    break;
                case Telas.EscolhaItens:
                     iniciaStepIntermediate();
                    break;
                case Telas.EscolhaInfo:
                    iniciaStepIntermediate();
                    break;
                case Telas.EscolhaLinguagem:
                    break;
                case Telas.Importacao:
                    break;
                case Telas.Final:
                    break;
                default:
                    break;
            }
        }

        private void dtGvNormas_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells have index -1 and are skipped.
            bool valComboCell = (e.RowIndex != -1 && e.ColumnIndex != -1);
            DataGridView grid = sender as DataGridView;
            if ((grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn) && valComboCell)
            {
                // A combo cell opens its list as soon as it is entered, so one click is enough to
                // choose a norm.
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).DroppedDown = true;
            }
        }

        // Mono's combo cells neither show the DisplayMember of their value nor keep the
        // ValueMember of the item picked, as .NET's do; these two handlers do both.
        private void dtGvNormas_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A value such as "7" that matches a "key" is shown as that row's "desc".
            DataRow dr = getLinhaCombo(e.ColumnIndex, e.Value, "key");
            if (dr != null)
            {
                e.Value = dr["desc"];
                e.FormattingApplied = true;
            }
        }

        private void dtGvNormas_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                DataGridViewCell cell = dtGvNormas.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // A chosen description is mapped back to its key, so a description whose row has
                // key 7 becomes "7"; that assignment raises this event again, and since the value
                // now matches a key nothing more changes. Check box cells are not combo cells and
                // are left alone.
                DataRow dr = getLinhaCombo(e.ColumnIndex, cell.Value, "desc");
                if (dr != null && getLinhaCombo(e.ColumnIndex, cell.Value, "key") == null)
                    cell.Value = dr["key"];
            }
        }

        private DataRow getLinhaCombo(int pColuna, object pValor, string pCampo)
        {
            DataGridViewComboBoxColumn coluna = pColuna < 0 ? null : dtGvNormas.Columns[pColuna] as DataGridViewComboBoxColumn;
            if (coluna == null || coluna.DataSource == null || pValor == null)
                return null;
            // Compares string forms, since the table columns hold strings and cell values may be
            // of another type; the first match is returned, or null if none.
            return ((DataTable)coluna.DataSource).Rows.Cast<DataRow>().FirstOrDefault(dr => dr[pCampo].ToString() == pValor.ToString());
        }

        private void setCursorWait()
        {
            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();
        }

        private void setCursorNormal()
        {
            Cursor.Current = Cursors.Arrow;
            Cursor.Show();
        }

        #endregion

        private Dictionary<int, ENorma> getNormasPacotes(List<CPacote> lstPacotes)
        {
            // The first occurrence wins: a norm is skipped if its key, or the same ENorma value,
            // is already present, so a norm shared by several packages makes one row.
            Dictionary<int, ENorma> dicNormas = new Dictionary<int, ENorma>();
            foreach (var pacote in lstPacotes)
            {
                foreach (var iNorm in pacote.QC.Normas)
                {
                    if (!dicNormas.ContainsKey(iNorm.Key) && !dicNormas.ContainsValue(iNorm.Value))
                    {
                        dicNormas.Add(iNorm.Key, iNorm.Value);
                    }
                }
            }
            return dicNormas;
        }

        private DataTable CarregaComboCollumn(Dictionary<int, ENorma> dicNorm, bool pAddSelect)
        {
            DataTable dt = new DataTable();
            // Columns added without a type hold strings, so "key" stores 7 as "7"; getLinhaCombo
            // therefore compares string forms.
            DataColumn dc1 = dt.Columns.Add();
            DataColumn dc2 = dt.Columns.Add();
            dc1.ColumnName = "key";
            dc2.ColumnName = "desc";
            foreach (var key in dicNorm.Keys)
            {
                ENorma norma = dicNorm[key];
                DataRow dr = dt.NewRow();
                dr["key"] = key;
                dr["desc"] = norma.Descricao;
                dt.Rows.Add(dr);
            }

            // When requested, an extra "<select>" row with key 10001 is appended; DoWork skips
            // mappings to that key.
            if (pAddSelect)
            {
                DataRow select = dt.NewRow();
                select["key"] = "10001";
                select["desc"] = "<select>";
                dt.Rows.Add(select);
            }
            return dt;
        }

        private void FrmWizard_Load(object sender, EventArgs e)
        {
            string[] strArgs = Environment.GetCommandLineArgs();

            // Se tiver argumentos
            if (strArgs.Length > 1)
            {
                // Index 0 is the program path, so scanning starts at 1; extensions are compared in
                // upper case, so .libpack and .LIBPACK both count, and existence is not checked
                // here.
                for (int i = 1; i < strArgs.Length; i++)
                {
                    if (Path.GetExtension(strArgs[i]).ToUpper() == ".LIBPACK")
                    {
                        _lstStrCaminhosPacotes.Add(strArgs[i]);
                    }
                }
            }
        }

    }
}
