/*
 * Test helpers: each test gets its own data folder (XDG_CONFIG_HOME, which Mono takes as the
 * application-data folder), opens MainForm as the program does, and drives it through its
 * controls, answering modal dialogs from Application.Idle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PromptMaster;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PromptMaster.Tests
{
    public abstract class FormTest : IDisposable
    {
        readonly string _dataDir;
        protected MainForm Form;

        protected FormTest()
        {
            _dataDir = Path.Combine(Path.GetTempPath(), "pm-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _dataDir);
        }

        public void Dispose()
        {
            if (Form != null) Form.Dispose();
            if (Directory.Exists(_dataDir)) Directory.Delete(_dataDir, true);
        }

        protected static void Seed(params Prompt[] prompts) { new PromptStore().Save(new List<Prompt>(prompts)); }
        protected static List<Prompt> Saved() { return new PromptStore().Load(); }

        protected void Open()
        {
            if (Form != null) Form.Dispose();
            Form = new MainForm();
            Form.Show();
            Application.DoEvents();
        }

        protected static List<T> FindAll<T>(Control root) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control c in root.Controls)
            {
                if (c is T) found.Add((T)c);
                found.AddRange(FindAll<T>(c));
            }
            return found;
        }

        protected static T Find<T>(Control root, string text) where T : Control
        {
            return FindAll<T>(root).Find(c => c.Text == text);
        }

        protected List<PromptCard> Cards() { return FindAll<PromptCard>(Form); }

        protected List<string> ChipLabels()
        {
            return FindAll<CategoryChip>(Form).ConvertAll(c => c.Text);
        }

        protected static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        protected void ClickChip(string label) { Click(Find<CategoryChip>(Form, label)); }

        /// <summary>
        /// Runs answer on the next dialog that opens over MainForm, once it is shown.
        /// </summary>
        protected void WhenDialog(Action<Form> answer)
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f == Form || !f.Visible) continue;
                    Application.Idle -= idle;
                    answer(f);
                    return;
                }
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// Types into the search box, MainForm's only text box.
        /// </summary>
        protected void Search(string text)
        {
            FindAll<TextBox>(Form)[0].Text = text;
            Application.DoEvents();
        }
    }
}
