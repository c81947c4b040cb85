using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PMPEditor.Tests
{
    /// <summary>
    /// Reaches into the program's windows as a user would see them.
    /// </summary>
    internal static class Ui
    {
        public static IEnumerable<T> Find<T>(Control root) where T : Control
        {
            return root.Controls.OfType<T>().Concat(root.Controls.Cast<Control>().SelectMany(Find<T>));
        }

        /// <summary>
        /// The tree's labels, children in brackets; route names lose their zero padding.
        /// </summary>
        public static string Describe(TreeNodeCollection nodes)
        {
            return string.Join(",", nodes.Cast<TreeNode>().Select(node => node.Text.TrimEnd('\0') + (node.Nodes.Count > 0 ? "(" + Describe(node.Nodes) + ")" : "")));
        }

        /// <summary>
        /// Raises a control's event through its protected On... method, as the control itself does.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Clicks the menu item labelled text, leaving out its ampersand.
        /// </summary>
        public static void Click(Form form, string text)
        {
            ToolStripMenuItem[] menus = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().ToArray();
            menus.SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(item => item.Text.Replace("&", "") == text).PerformClick();
        }

        /// <summary>
        /// Runs action, closing each message box it shows, and counts them.
        /// </summary>
        public static int MessagesShownBy(Action action)
        {
            int shown = 0;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form message in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                    {
                        shown++;
                        message.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>
        /// Runs Program.Main with args, checks the main window once it is idle, then closes it.
        /// </summary>
        public static void RunProgram(string[] args, Action<MainForm> check)
        {
            ExceptionDispatchInfo failure = null;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Application.Idle -= idle;
                MainForm form = Application.OpenForms.OfType<MainForm>().Single();
                try
                {
                    check(form);
                }
                catch (Exception ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex);
                }
                form.Close();
            };
            Application.Idle += idle;
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
            failure?.Throw();
        }
    }

    /// <summary>
    /// The property grid's editor service: shows the dialog for real and, once it is shown, answers
    /// it as the user would.
    /// </summary>
    internal class DialogAnswer : IServiceProvider, IWindowsFormsEditorService
    {
        private readonly Action<Form> answer;

        public DialogAnswer(Action<Form> _answer)
        {
            answer = _answer;
        }

        /// <summary>
        /// Fills the dialog's fields in order with texts, then presses its button.
        /// </summary>
        public static DialogAnswer Ok<T>(Func<Form, IList<T>> fields, params string[] texts) where T : Control
        {
            return new DialogAnswer(dialog =>
            {
                IList<T> found = fields(dialog);
                for (int i = 0; i < texts.Length; i++)
                {
                    found[i].Text = texts[i];
                }
                Ui.Find<Button>(dialog).Single().PerformClick();
            });
        }

        public static readonly DialogAnswer Closed = new DialogAnswer(dialog => dialog.Close());

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        public DialogResult ShowDialog(Form dialog)
        {
            dialog.Shown += (sender, e) => answer(dialog);
            return dialog.ShowDialog();
        }

        public void CloseDropDown()
        {
        }

        public void DropDownControl(Control control)
        {
        }
    }
}
