using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The tests' program, for the application domains that need one (see BatchTests).</summary>
static class Program
{
    static void Main()
    {
    }
}

/// <summary>
/// Runs a test body on its own STA thread, as a Windows Forms program runs, and lets the body act
/// on the dialogs that the code under test shows from that thread.
/// </summary>
static class Ui
{
    public static void Run(Action body, int timeoutMs = 60000)
    {
        Exception error = null;
        Thread t = new Thread(() =>
        {
            try { body(); }
            catch (Exception e) { error = e; }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        Assert.True(t.Join(timeoutMs), "the UI thread did not finish");
        if (error != null)
        {
            throw new Exception("UI thread failed", error);
        }
    }

    /// <summary>
    /// Each time a form of type T is open on this thread, hands it to act once. Call before the
    /// code that shows the dialog; the returned timer is stopped with Dispose.
    /// Forms shown by Mono's MessageBox are found with T = Form.
    /// </summary>
    public static System.Windows.Forms.Timer OnForm<T>(Action<T> act) where T : Form
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        var done = new System.Collections.Generic.HashSet<Form>();
        timer.Tick += (s, e) =>
        {
            foreach (T f in Application.OpenForms.OfType<T>().ToArray())
            {
                if (f.Visible && done.Add(f))
                {
                    // posted, so that nested dialogs run outside the timer's tick
                    f.BeginInvoke(act, f);
                }
            }
        };
        timer.Start();
        return timer;
    }

    public static TC Find<TC>(Control parent, string name) where TC : Control
    {
        return (TC)parent.Controls.Find(name, true).Single();
    }

    public static void Click(Control parent, string name)
    {
        Find<Button>(parent, name).PerformClick();
    }
}
