/*
 * Test helpers that run WinForms dialogs with no user and catch SMTP traffic with no real server.
 * Driver.Show runs the form's modal loop while two timers poll Application.OpenForms: one answers
 * message boxes and fills the save dialog, the other runs the test's steps only while no such
 * dialog is open. SmtpSink accepts loopback connections and queues each mail's data in Mails for
 * tests to take.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolraVia.Tests
{
    /// <summary>
    /// Shows a form as a dialog. One timer answers each message box (the next answer, else OK)
    /// and gives the save dialog SavePath; another runs the steps in turn, each until it returns
    /// true, while no such box is open.
    /// </summary>
    internal class Driver
    {
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        public string SavePath;

        public DialogResult Show(Form form, params Func<bool>[] steps)
        {
            var pending = new Queue<Func<bool>>(steps);
            // busy stops re-entry: a step whose click opens a message box stays inside that box's
            // nested message loop, where stepper keeps ticking, and without the flag the same step
            // could start again.
            bool busy = false;
            // Counts answerer ticks; at 300 ticks of 100 ms, about 30 seconds, the form is closed
            // so a stuck test ends instead of hanging.
            int ticks = 0;
            using (var answerer = new Timer { Interval = 100 })
            using (var stepper = new Timer { Interval = 200 })
            {
                answerer.Tick += (s, e) =>
                {
                    foreach (Form open in OpenDialogs())
                    {
                        // Boxes are known by type name and the private msgbox_text field, so this
                        // depends on the WinForms implementation's internal class names.
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            Messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                            // Answers are used in order, one per box; once the queue is empty
                            // every box gets OK.
                            open.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
                        }
                        else
                        {
                            // Any other open dialog is taken as the save dialog: its file-name
                            // box, found by its default text SignedDocument.pdf, gets SavePath and
                            // Save is clicked.
                            Descendants(open).OfType<ComboBox>().First(c => c.Text == "SignedDocument.pdf").Text = SavePath;
                            Descendants(open).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                        }
                    }
                    if (++ticks == 300)
                        form.Close();
                };
                stepper.Tick += (s, e) =>
                {
                    // Steps wait while a step is still running or a dialog is open, and nothing
                    // runs once the queue is empty.
                    if (busy || pending.Count == 0 || OpenDialogs().Any())
                        return;
                    busy = true;
                    // A step returning false stays at the head and is retried next tick, which
                    // lets a step poll, for example for a mail to arrive.
                    if (pending.Peek()())
                        pending.Dequeue();
                    busy = false;
                };
                answerer.Start();
                stepper.Start();
                // Both timers tick inside this modal loop; the using blocks stop them once the
                // form closes.
                return form.ShowDialog();
            }
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all nested controls; Single throws unless exactly one control has the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static bool Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
            // Returns true so a click can end a step, which then counts as done.
            return true;
        }

        private static List<Form> OpenDialogs()
        {
            return Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" || f.GetType().Name == "DialogForm").ToList();
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            // Yields each child before its own children, depth first.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }

    /// <summary>
    /// An SMTP listener on 127.0.0.1 that keeps each mail's data.
    /// </summary>
    internal class SmtpSink : IDisposable
    {
        /// <summary>
        /// A BlockingCollection lets a test wait for or poll mails that arrive on other threads.
        /// </summary>
        public readonly BlockingCollection<string> Mails = new BlockingCollection<string>();
        private readonly TcpListener _listener;

        public SmtpSink(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await _listener.AcceptTcpClientAsync();
                    // Each client is served on its own task, so the loop is back to accepting at
                    // once.
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var reader = new StreamReader(client.GetStream());
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                var data = new StringBuilder();
                bool inData = false;
                writer.WriteLine("220 localhost");
                // Every command gets 250 except DATA (354) and QUIT (221, then the connection
                // closes); lines between DATA and a lone dot are kept with CRLF endings, and the
                // dot ends that mail.
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    if (inData && line == ".")
                    {
                        inData = false;
                        Mails.Add(data.ToString());
                        writer.WriteLine("250 OK");
                    }
                    else if (inData)
                        data.Append(line + "\r\n");
                    else if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                    {
                        inData = true;
                        writer.WriteLine("354 Go ahead");
                    }
                    else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    else
                        writer.WriteLine("250 OK");
                }
            }
        }

        public void Dispose()
        {
            // Stopping the listener refuses new connections; sessions already accepted run on.
            _listener.Stop();
        }
    }
}
