// Stand-in for the third-party WizardBase library, which no package registry serves: written
// from the calls of FrmWizard and its Designer only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace WizardBase
{
    /// <summary>
    /// The wizard's ordered steps.
    /// </summary>
    public class WizardStepCollection
    {
        private List<WizardStep> _steps = new List<WizardStep>();
        private WizardControl _owner;

        internal WizardStepCollection(WizardControl pOwner)
        {
            _owner = pOwner;
        }

        public WizardStep this[int pIndex]
        {
            get { return _steps[pIndex]; }
        }

        public int Count
        {
            get { return _steps.Count; }
        }

        public void AddRange(WizardStep[] pSteps)
        {
            foreach (WizardStep step in pSteps)
            {
                _steps.Add(step);
                _owner.addStep(step);
            }
        }
    }

    /// <summary>
    /// Wizard that shows one step at a time above a row of Back, Next and Cancel buttons; Next
    /// reads the finish text on the last step and raises FinishButtonClick there.
    /// </summary>
    public class WizardControl : UserControl
    {
        private const int ButtonsHeight = 43;

        private WizardStepCollection _wizardSteps;
        private Panel _panelButtons;
        private Button _backButton;
        private Button _nextButton;
        private Button _cancelButton;
        private int _currentStepIndex;
        private string _nextButtonText = "Next >";
        private string _finishButtonText = "Finish";

        public event CancelEventHandler BackButtonClick;
        public event EventHandler CancelButtonClick;
        public event EventHandler FinishButtonClick;
        public event GenericCancelEventHandler<WizardControl> NextButtonClick;

        public WizardControl()
        {
            _wizardSteps = new WizardStepCollection(this);
            _panelButtons = new Panel { Dock = DockStyle.Bottom, Height = ButtonsHeight };
            _backButton = createButton("btnBack", "< Back", 250);
            _nextButton = createButton("btnNext", _nextButtonText, 170);
            _cancelButton = createButton("btnCancel", "Cancel", 85);
            _backButton.Click += backButton_Click;
            _nextButton.Click += nextButton_Click;
            _cancelButton.Click += cancelButton_Click;
            Controls.Add(_panelButtons);
        }

        #region Properties

        public WizardStepCollection WizardSteps
        {
            get { return _wizardSteps; }
        }

        public int CurrentStepIndex
        {
            get { return _currentStepIndex; }
            set
            {
                _currentStepIndex = value;
                for (int i = 0; i < _wizardSteps.Count; i++)
                {
                    _wizardSteps[i].Visible = i == value;
                }
                updateNextText();
            }
        }

        public bool BackButtonEnabled { get { return _backButton.Enabled; } set { _backButton.Enabled = value; } }
        public bool BackButtonVisible { get { return _backButton.Visible; } set { _backButton.Visible = value; } }
        public string BackButtonText { get { return _backButton.Text; } set { _backButton.Text = value; } }

        public bool NextButtonEnabled { get { return _nextButton.Enabled; } set { _nextButton.Enabled = value; } }
        public bool NextButtonVisible { get { return _nextButton.Visible; } set { _nextButton.Visible = value; } }
        public string NextButtonText { get { return _nextButtonText; } set { _nextButtonText = value; updateNextText(); } }
        public string FinishButtonText { get { return _finishButtonText; } set { _finishButtonText = value; updateNextText(); } }

        public bool CancelButtonEnabled { get { return _cancelButton.Enabled; } set { _cancelButton.Enabled = value; } }
        public bool CancelButtonVisible { get { return _cancelButton.Visible; } set { _cancelButton.Visible = value; } }
        public string CancelButtonText { get { return _cancelButton.Text; } set { _cancelButton.Text = value; } }

        /// <summary>
        /// These Help and EULA settings are only stored in this stub, which has no such buttons; in
        /// WizardBase they set the state and text of the matching buttons.
        /// </summary>
        public bool HelpButtonEnabled { get; set; }
        public bool HelpButtonVisible { get; set; }
        public bool EulaButtonEnabled { get; set; }
        public bool EulaButtonVisible { get; set; }
        public string EulaButtonText { get; set; }

        #endregion

        #region Methods

        internal void addStep(WizardStep pStep)
        {
            pStep.Dock = DockStyle.Fill;
            pStep.Visible = _wizardSteps.Count - 1 == _currentStepIndex;
            Controls.Add(pStep);
            pStep.BringToFront();
            updateNextText();
        }

        private Button createButton(string pName, string pText, int pRight)
        {
            Button button = new Button { Name = pName, Text = pText, Width = 75, Height = 23, Top = 10 };
            button.Left = _panelButtons.Width - pRight;
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _panelButtons.Controls.Add(button);
            return button;
        }

        private bool isLastStep()
        {
            return _currentStepIndex == _wizardSteps.Count - 1;
        }

        private void updateNextText()
        {
            _nextButton.Text = isLastStep() ? _finishButtonText : _nextButtonText;
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            if (isLastStep())
            {
                if (FinishButtonClick != null)
                {
                    FinishButtonClick(this, EventArgs.Empty);
                }
                return;
            }
            GenericCancelEventArgs<WizardControl> args = new GenericCancelEventArgs<WizardControl>(this);
            if (NextButtonClick != null)
            {
                NextButtonClick(this, args);
            }
            if (!args.Cancel)
            {
                CurrentStepIndex = CurrentStepIndex + 1;
            }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (BackButtonClick != null)
            {
                BackButtonClick(this, args);
            }
            if (!args.Cancel)
            {
                CurrentStepIndex = CurrentStepIndex - 1;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (CancelButtonClick != null)
            {
                CancelButtonClick(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
