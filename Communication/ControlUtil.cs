/*
 * Runs a delegate on the thread that owns a WinForms control. While the control has no window
 * handle, nothing runs and null is returned. From another thread the call goes through
 * Control.Invoke and blocks until it finishes; otherwise the delegate is invoked directly.
 */
using System;
using System.Windows.Forms;

namespace Communication
{
    static class ControlUtil
    {
        public static object SafelyOperated(Control context, Delegate process)
        {
            return SafelyOperated(context, process, null);
        }

        public static object SafelyOperated(Control context, Delegate process, params object[] args)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            if (!context.IsHandleCreated)
            {
                return null;
            }

            if (context.InvokeRequired)
            {
                return context.Invoke(process, args);
            }
            else
            {
                return process.DynamicInvoke(args);
            }
        }
    }
}
