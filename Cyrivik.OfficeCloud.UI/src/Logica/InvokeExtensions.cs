using System;
using System.Threading;
using System.Windows.Forms;

namespace Cyrivik.OfficeCloud.UI.Logica
{
    public static class InvokeExtensions
    {
        /// <summary>
        /// Runs the action on the control's UI thread and waits for it: from another thread
        /// through the control's message queue, directly on the UI thread itself. A thread without
        /// the Windows Forms synchronization context counts as another thread too, because Mono
        /// reports no InvokeRequired while a form's Load is still running.
        /// </summary>
        public static void InvokeEx<T>(this T control, Action<T> action) where T : Control
        {
            if (control.InvokeRequired || !(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                control.EndInvoke(control.BeginInvoke(action, control));
            else
                action(control);
        }
    }
}
