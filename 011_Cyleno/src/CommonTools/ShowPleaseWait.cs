/*
 * Shows a PleaseWait form on its own background STA thread while the caller's thread does long
 * work. The thread sleeps two seconds before showing the form, so operations that finish sooner
 * never show it. Dispose only sets a flag; the thread sees it within about 40 ms, then hides and
 * disposes the form on the thread that created it.
 */
using System;

using System.Windows.Forms;
using System.Threading;

namespace CommonTools
{
    public class ShowPleaseWait : IDisposable
    {
        Thread thread;
        string _message;
        Form _form;
        PleaseWait wait;
        bool isDispose = false;
        public ShowPleaseWait(string message, Form form)
        {
            _message = message;
            _form = form;

            thread = new System.Threading.Thread(Thread_func);
            thread.IsBackground = true;
            // WinForms needs an STA thread, and IsBackground keeps this thread from holding the
            // process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public ShowPleaseWait(Form form)
        {
            _message = "";
            _form = form;

            thread = new System.Threading.Thread(Thread_func);
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public void Dispose()
        {
            isDispose = true;
        }

        public void Thread_func()
        {
            wait = new PleaseWait(_message, _form);
            System.Threading.Thread.Sleep(2000);
            while (!isDispose)
            {
                wait.Visible = true;
                System.Threading.Thread.Sleep(40);
                wait.Refresh();
                // This thread has no message loop of its own, so DoEvents pumps its messages to
                // keep the form painted.
                Application.DoEvents();
            }
            wait.Hide();
            wait.Dispose();
        }

    }
}
