using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Cyrivik.Tests
{
    /// <summary>
    /// One Windows Forms thread for all the tests that drive real forms (under Xvfb here). The
    /// test thread hands work to it and polls it; a modal dialog's own loop keeps taking that work,
    /// so tests can answer message boxes and dialogs that the code opens.
    /// </summary>
    public static class Ui
    {
        static readonly Lazy<Control> Marshal = new Lazy<Control>(() =>
        {
            Control Created = null;
            var Ready = new ManualResetEvent(false);
            var Thread = new Thread(() =>
            {
                Created = new Control();
                IntPtr Handle = Created.Handle;
                Ready.Set();
                Application.Run();
            }) { IsBackground = true };
            Thread.SetApartmentState(ApartmentState.STA);
            Thread.Start();
            Ready.WaitOne();
            return Created;
        });

        /// <summary>
        /// Runs work on the forms thread and waits for it; work that opens a modal dialog belongs
        /// to Post.
        /// </summary>
        public static T Run<T>(Func<T> Work)
        {
            IAsyncResult Pending = Marshal.Value.BeginInvoke(Work);
            if (!Pending.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The forms thread is busy.");
            return (T)Marshal.Value.EndInvoke(Pending);
        }

        public static void Run(Action Work)
        {
            Run<object>(() => { Work(); return null; });
        }

        /// <summary>
        /// Queues work that may open a modal dialog, without waiting for it.
        /// </summary>
        public static void Post(Action Work)
        {
            Marshal.Value.BeginInvoke((Action)(() =>
            {
                try { Work(); }
                catch (Exception ex) { PostError = ex; }
            }));
        }

        /// <summary>
        /// What the last posted work threw, reported when a wait times out.
        /// </summary>
        static Exception PostError;

        public static T WaitFor<T>(Func<T> Probe, string What) where T : class
        {
            for (var Deadline = DateTime.Now.AddSeconds(30); DateTime.Now < Deadline; Thread.Sleep(50))
            {
                T Found = Run(Probe);
                if (Found != null) return Found;
            }
            throw new TimeoutException("Timed out waiting for " + What + "; open: " + Run(() => string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "' " + f.Visible))) + "; posted work threw: " + PostError);
        }

        public static void WaitUntil(Func<bool> Condition, string What)
        {
            WaitFor(() => Condition() ? "" : null, What);
        }

        public static T OpenForm<T>(Func<T, bool> Match = null) where T : Form
        {
            return WaitFor(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (Match == null || Match(f))), typeof(T).Name);
        }

        /// <summary>
        /// Waits for a message box, presses the button with the given text and returns the box's
        /// message.
        /// </summary>
        public static string AnswerMessageBox(string Button = "OK")
        {
            Form Box = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible), "a message box");
            return Run(() =>
            {
                string Text = (string)Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Box);
                Box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == Button).PerformClick();
                return Text;
            });
        }

        public static T Find<T>(Control Parent, string Name) where T : Control
        {
            return (T)Parent.Controls.Find(Name, true).Single();
        }

        /// <summary>
        /// The one control of the type below Parent that matches, for forms whose controls have no
        /// names.
        /// </summary>
        public static T Find<T>(Control Parent, Func<T, bool> Match) where T : Control
        {
            Func<Control, System.Collections.Generic.IEnumerable<Control>> All = null;
            All = c => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
            return All(Parent).OfType<T>().Single(Match);
        }

        /// <summary>
        /// A click on a tree node as the user makes it, through the tree's NodeMouseClick.
        /// </summary>
        public static void ClickNode(TreeView Tree, TreeNode Node)
        {
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Tree, new object[] { new TreeNodeMouseClickEventArgs(Node, MouseButtons.Left, 1, 0, 0) });
        }

        public static TreeNode Node(TreeView Tree, params string[] Path)
        {
            TreeNodeCollection Nodes = Tree.Nodes;
            TreeNode Found = null;
            foreach (string Text in Path)
            {
                Found = Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == Text);
                if (Found == null) return null;
                Nodes = Found.Nodes;
            }
            return Found;
        }
    }
}
