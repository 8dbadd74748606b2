using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Pelriren.Tests
{
    /// <summary>
    /// Reaches the forms' controls by name and raises their events the way a user's click does.
    /// </summary>
    internal static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ToolStripMenuItem Menu(Form form, string name)
        {
            return Items(form.Controls.OfType<MenuStrip>().Single().Items).Single(i => i.Name == name);
        }

        private static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                yield return item;
                foreach (var child in Items(item.DropDownItems))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Calls a protected On... method, which raises the event the form's handlers listen to.
        /// </summary>
        public static void Raise(object target, string method, EventArgs args)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null)
                .Invoke(target, new object[] { args });
        }

        public static void DoubleClickCell(DataGridView grid, int column, int row)
        {
            Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(column, row));
        }

        /// <summary>
        /// A right-click on a row, which builds the grid's context menu, then a press on its item.
        /// </summary>
        public static void ContextMenuClick(DataGridView grid, int row, string item)
        {
            Raise(grid, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0)));
            var menuItem = grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item);
            Raise(menuItem, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        /// <summary>
        /// Types a value into a cell through the grid's editing control, as a user does.
        /// </summary>
        public static void EditCell(DataGridView grid, int column, int row, string text)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.NotifyCurrentCellDirty(true);
            grid.EndEdit();
        }

        /// <summary>
        /// Answers Mono's file dialog: types the path into the file name box and presses Open or Save.
        /// </summary>
        public static Action<Form> PickFile(string path)
        {
            return dialog =>
            {
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        /// <summary>
        /// Opens File > SaaS ... Data and works the dialog; the account ID and service key are typed
        /// and the lists refreshed first unless type is false. The dialog is closed at the end.
        /// </summary>
        public static void Saas(Modals modals, Form mainForm, Action<Form, DataGridView> work, string[] account, bool type)
        {
            modals.Answer(new Action<Form>(saas =>
            {
                if (type)
                {
                    Find<TextBox>(saas, "txtAccountId").Text = account[0];
                    Find<TextBox>(saas, "txtServiceKey").Text = account[1];
                    Find<Button>(saas, "btnListData").PerformClick();
                }
                work(saas, Find<DataGridView>(saas, "dgvAccountSettings"));
                if (saas.Visible)
                {
                    saas.Close();
                }
            }));
            Menu(mainForm, "saaSToolStripMenuItem").PerformClick();
        }

        /// <summary>
        /// The account's lists as the SaaS grid shows them: Name.Culture.
        /// </summary>
        public static string[] Lists(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + "." + r.Cells[3].Value).ToArray();
        }

        /// <summary>
        /// A click on a row of the SaaS grid, which enables the row buttons.
        /// </summary>
        public static void Select(DataGridView grid, int row)
        {
            grid.CurrentCell = grid.Rows[row].Cells[1];
            Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(1, row));
        }

        public static void ClickHeader(DataGridView grid, int column)
        {
            Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(column, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
        }

        /// <summary>
        /// Ends a test: closes and disposes every open form, its unsaved changes dropped, then
        /// stops answering modal windows.
        /// </summary>
        public static void CloseAll(Modals modals)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is Normalizer.Editor.MainForm normalizerEditor)
                {
                    normalizerEditor.Dirty = false;
                }
                if (form is SkillsEditor.MainForm skillsEditor)
                {
                    skillsEditor.Dirty = false;
                }
                form.Close();
                form.Dispose();
            }
            modals.Dispose();
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "pelriren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
