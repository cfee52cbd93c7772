// Stand-in for the third-party WizardBase library, which no package registry serves: written
// from the calls of FrmWizard and its Designer only.
using System.Drawing;
using System.Windows.Forms;

namespace WizardBase
{
    /// <summary>
    /// Appearance of a step's text, as the Designer's resources give it.
    /// </summary>
    public class TextAppearence
    {
    }

    /// <summary>
    /// One page of the wizard; the control shows one step at a time.
    /// </summary>
    public abstract class WizardStep : Panel
    {
        private string _title = "";
        private string _subtitle = "";

        protected WizardStep()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Image BindingImage { get; set; }

        public string Title
        {
            get { return _title; }
            set { _title = value; Invalidate(); }
        }

        public string Subtitle
        {
            get { return _subtitle; }
            set { _subtitle = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the title and the subtitle, each wrapped in its box.
        /// </summary>
        protected void drawTexts(Graphics pGraphics, Rectangle pTitle, float pTitleSize, Rectangle pSubtitle)
        {
            using (Font fonte = new Font(Font.FontFamily, pTitleSize, FontStyle.Bold))
            using (Brush pincel = new SolidBrush(ForeColor))
            {
                pGraphics.DrawString(Title, fonte, pincel, pTitle);
                pGraphics.DrawString(Subtitle, Font, pincel, pSubtitle);
            }
        }
    }

    /// <summary>
    /// First step: title and subtitle on the step's own background.
    /// </summary>
    public class StartStep : WizardStep
    {
        public Image Icon { get; set; }

        public TextAppearence SubtitleAppearence { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            drawTexts(e.Graphics, new Rectangle(20, 20, Width - 40, 60), 14f, new Rectangle(22, 90, Width - 44, Height - 110));
        }
    }

    /// <summary>
    /// Middle step: title and subtitle in a header band 65 px high, above the step's controls.
    /// </summary>
    public class IntermediateStep : WizardStep
    {
        private const int HeaderHeight = 65;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(SystemBrushes.Window, 0, 0, Width, HeaderHeight);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight, Width, HeaderHeight);
            drawTexts(e.Graphics, new Rectangle(15, 10, Width - 30, 20), 9f, new Rectangle(35, 32, Width - 50, HeaderHeight - 34));
        }
    }

    /// <summary>
    /// Last step: only its own controls.
    /// </summary>
    public class FinishStep : WizardStep
    {
    }
}
