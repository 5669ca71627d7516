using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using app_819_csharp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace app_819_csharp.Tests
{
    /// <summary>
    /// Starts Form1 as Program does and works it as a user would: its menus, its dialogs and its
    /// private state, which the tests read through reflection.
    /// </summary>
    static class Harness
    {
        public static Form1 Start(bool pal = false, int boards = 1)
        {
            Environment.SetEnvironmentVariable("S819_BOARDS", boards.ToString());
            Application.UserAppDataRegistry.SetValue("vidsys", pal.ToString());
            Application.UserAppDataRegistry.SetValue("ShowHint", "False");
            return Show();
        }

        public static Form1 Show()
        {
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Set(Form1 form, string name, object value)
        {
            typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
        }

        /// <summary>Right-clicks channel panel and chooses the context menu item.</summary>
        public static void ChooseFromChannel(Form1 form, int panel, string item)
        {
            ContextMenuStrip menu = Get<ContextMenuStrip>(form, "contextMenuStrip1");
            Panel source = Get<System.Collections.Generic.List<Panel>>(form, "panels")[panel];
            // Mono's right-click sets the menu's source control before it opens; Show alone doesn't.
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { source });
            menu.Show(source, new Point(10, 10));
            Application.DoEvents();
            Get<ToolStripMenuItem>(form, item).PerformClick();
            menu.Close();
            Application.DoEvents();
        }

        public static void Choose(Form1 form, string item)
        {
            Get<ToolStripMenuItem>(form, item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Runs act on the first dialog of type T over Form1, from the dialog's own loop.</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible && !(f is Form1))
                    {
                        timer.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Records channel for about the given time the way Record does: the flag set, DoRecord
        /// on its own thread, then the flag cleared and the thread joined. Returns the seconds.
        /// </summary>
        public static double Record(Form1 form, int channel, string path, double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Thread thread = StartRecording(form, channel, path);
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            Get<bool[]>(form, "bRec")[channel] = false;
            thread.Join();
            return watch.Elapsed.TotalSeconds;
        }

        /// <summary>Starts recording channel as Record's menu item does, past its save dialog.</summary>
        public static Thread StartRecording(Form1 form, int channel, string path)
        {
            Get<string[]>(form, "recfile")[channel] = path;
            Get<bool[]>(form, "bRec")[channel] = true;
            Thread thread = new Thread(form.DoRecord);
            Get<Thread[]>(form, "threadRecord")[channel] = thread;
            thread.Start(channel);
            return thread;
        }

        public static string TempFile(string extension)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>ffprobe's key=value lines for the entries asked.</summary>
        public static string Probe(string path, string entries)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error " + entries + " -of default=nw=1 \"" + path + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public static int Value(string probe, string key)
        {
            foreach (string line in probe.Split('\n'))
            {
                if (line.StartsWith(key + "="))
                {
                    return int.Parse(line.Substring(key.Length + 1));
                }
            }
            throw new Exception(key + " not in " + probe);
        }
    }
}
