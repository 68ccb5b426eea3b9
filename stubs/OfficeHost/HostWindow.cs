// Stand-in for Word, Excel and PowerPoint as hosts of the add-in, which cannot run here: a small
// window program (OfficeHost word|excel|powerpoint [FILE]). It creates the stand-in application
// with FILE open (else an untitled document), creates the add-in module registered under the
// add-in's ProgId as Office would, hands it the application, and shows one button per visible
// ribbon button of that host and the active document's path; a click raises the button's OnClick.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace OfficeHost
{
    public class HostWindow : Form
    {
        /// <summary>
        /// Where Office's registry would find the add-in: its assembly and its ProgId.
        /// </summary>
        const string AddinAssembly = "TorraTro";
        const string AddinProgId = "TorraTro.AddinModule";

        private readonly Func<string> ActiveDocumentPath;
        private readonly Label lblDocument = new Label() { Dock = DockStyle.Bottom, Height = 40, Name = "lblDocument" };
        private readonly FlowLayoutPanel pnlRibbon = new FlowLayoutPanel() { Dock = DockStyle.Top, Height = 60, Name = "pnlRibbon" };
        private readonly Timer tmrDocument = new Timer() { Interval = 300 };

        public HostWindow(string HostName, string FileName)
        {
            ADXRibbons Ribbon;
            switch (HostName)
            {
                case "word":
                    var Word = new Microsoft.Office.Interop.Word.Application();
                    // The file is opened before the add-in module exists, and this host never
                    // raises the app-events components' DocumentOpen, WorkbookOpen,
                    // PresentationOpen or WindowActivate, unlike Office, which raises them as
                    // documents open and windows activate.
                    if (FileName != null) Word.Documents.Open(FileName);
                    HostApplication = Word;
                    ActiveDocumentPath = () => Word.ActiveDocument.FullName;
                    Ribbon = ADXRibbons.adxrbWord;
                    break;
                case "excel":
                    var Excel = new Microsoft.Office.Interop.Excel.Application();
                    if (FileName != null) Excel.Workbooks.Open(FileName);
                    HostApplication = Excel;
                    ActiveDocumentPath = () => Excel.ActiveWorkbook.FullName;
                    Ribbon = ADXRibbons.adxrbExcel;
                    break;
                case "powerpoint":
                    var PowerPoint = new Microsoft.Office.Interop.PowerPoint.Application();
                    if (FileName != null) PowerPoint.Presentations.Open(FileName, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
                    HostApplication = PowerPoint;
                    ActiveDocumentPath = () => PowerPoint.ActivePresentation.FullName;
                    Ribbon = ADXRibbons.adxrbPowerPoint;
                    break;
                default:
                    throw new ArgumentException("The host is word, excel or powerpoint, not " + HostName + ".");
            }

            Type ModuleType = Assembly.Load(AddinAssembly).GetTypes()
                .Single(t => t.GetCustomAttributes<ProgIdAttribute>().Any(p => p.Value == AddinProgId));
            Module = (ADXAddinModule)Activator.CreateInstance(ModuleType);
            Module.HostApplication = HostApplication;

            // Only the visible buttons in visible groups of visible tabs for this host are shown,
            // flattened into one row of plain buttons, whereas Office draws each tab and group and
            // honors captions, images and sizes.
            var Buttons = Module.GetContainer().Components.OfType<ADXRibbonTab>().Where(t => t.Visible && t.Ribbons.HasFlag(Ribbon))
                .SelectMany(t => t.Controls).Where(g => g.Visible && g.Ribbons.HasFlag(Ribbon))
                .SelectMany(g => g.Controls).OfType<ADXRibbonButton>().Where(b => b.Visible && b.Ribbons.HasFlag(Ribbon));
            foreach (ADXRibbonButton RibbonButton in Buttons)
            {
                var Clickable = new Button() { Text = RibbonButton.Caption, AutoSize = true };
                Clickable.Click += (s, e) => RibbonButton.RaiseOnClick();
                pnlRibbon.Controls.Add(Clickable);
            }

            Text = HostName + " (stand-in) | " + Module.AddinName;
            ClientSize = new System.Drawing.Size(520, 100);
            Controls.Add(lblDocument);
            Controls.Add(pnlRibbon);
            tmrDocument.Tick += (s, e) => lblDocument.Text = ActiveDocumentPath();
            tmrDocument.Start();
            lblDocument.Text = ActiveDocumentPath();
        }

        public object HostApplication { get; private set; }

        public ADXAddinModule Module { get; private set; }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: OfficeHost word|excel|powerpoint [FILE]");
                return 2;
            }
            Application.Run(new HostWindow(args[0], args.Length > 1 ? args[1] : null));
            return 0;
        }
    }
}
