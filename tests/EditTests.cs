/*
 * Drives MainForm through its menus and tree on the sample file, and reads the result back with
 * Ui.Describe. It covers adding, duplicating and renaming, plus the name rule behind renaming.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PMPEditor.Tests
{
    public class EditTests
    {
        [Fact]
        public void AddObject_PutsAnIdentityObjectInTheSelectedGroup()
        {
            using (MainForm form = new MainForm(SampleFile.Build()))
            {
                form.Show();
                TreeView tree = Ui.Find<TreeView>(form).Single();
                // This is object 0x0002 in group 0x0003, so the new object must join that group.
                tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                Ui.Click(form, "Add Object");

                PMPObject added = Assert.IsType<PMPObject>(tree.SelectedNode.Tag);
                Assert.Equal("Objects(0x000A(0x0001,0x0003),0x0003(0x0002,0x0000)),Routes(ルート,two)", Ui.Describe(tree.Nodes));
                Assert.Equal("(0, 0, 0) (1, 1, 1) (1, 0, 0), (0, 1, 0), (0, 0, 1)", string.Join(" ", added.position, added.scale, added.matrix));
            }
        }

        [Fact]
        public void Duplicate_CopiesTheSelectedObjectOrRouteDeeply()
        {
            using (MainForm form = new MainForm(SampleFile.Build()))
            {
                form.Show();
                TreeView tree = Ui.Find<TreeView>(form).Single();
                PMPObject original = (PMPObject)tree.Nodes[0].Nodes[0].Nodes[0].Tag;
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                // The copy's position is changed afterwards; the original keeping (1.5, 2.5, 3.5)
                // shows the vector was not shared.
                Ui.Click(form, "Duplicate");
                Vector position = ((PMPObject)tree.SelectedNode.Tag).position;
                position.X = 9f;
                Assert.Equal("(1.5, 2.5, 3.5)", original.position.ToString());

                PMPRoute originalRoute = (PMPRoute)tree.Nodes[1].Nodes[0].Tag;
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                Ui.Click(form, "Duplicate");
                Vector pointPosition = ((PMPRoute)tree.SelectedNode.Tag).Points[0].Position;
                pointPosition.X = 9f;
                Assert.Equal("(0, 1, 2)", originalRoute.Points[0].Position.ToString());
                // Copies are appended: the extra 0x0001 ends group 0x000A, and the route copy ends
                // Routes.
                Assert.Equal("Objects(0x000A(0x0001,0x0003,0x0001),0x0003(0x0002)),Routes(ルート,two,ルート)", Ui.Describe(tree.Nodes));
            }
        }

        [Fact]
        public void RenameRoute_RefusesBlankOrOverlongNames_AndTakesValidOnes()
        {
            using (MainForm form = new MainForm(SampleFile.Build()))
            {
                form.Show();
                TreeView tree = Ui.Find<TreeView>(form).Single();
                // This is a group node, whose label edit BeforeLabelEdit cancels.
                tree.Nodes[0].Nodes[0].BeginEdit();
                Assert.False(tree.Nodes[0].Nodes[0].IsEditing);

                Ui.Click(form, "Add Route");
                TreeNode node = tree.SelectedNode;
                // A blank name and 17 single-byte characters each bring one warning and leave the
                // name unchanged. "ルート" is six Shift-JIS bytes and is taken without a message.
                Assert.Equal(1, Rename(node, " "));
                Assert.Equal(1, Rename(node, new string('x', 17)));
                Assert.Equal("New Route", ((PMPRoute)node.Tag).Name);
                Assert.Equal(0, Rename(node, "ルート"));
                Assert.Equal("ルート", ((PMPRoute)node.Tag).Name);
            }
        }

        /// <summary>
        /// Edits the node's label as a user would; gives the number of messages shown.
        /// </summary>
        private static int Rename(TreeNode node, string label)
        {
            node.BeginEdit();
            Ui.Find<TextBox>(node.TreeView).Single().Text = label;
            // EndEdit(false) commits the typed text, which raises AfterLabelEdit.
            return Ui.MessagesShownBy(() => node.EndEdit(false));
        }

        [Fact]
        public void StringValidity_WantsANonBlankNameOfAtMost16ShiftJisBytes()
        {
            Assert.False(PMPRoute.StringValidity(" "));
            Assert.False(PMPRoute.StringValidity(null));
            // Eight two-byte characters make exactly 16 bytes. The next case adds one byte, and
            // the last uses a character Shift-JIS cannot encode; both fail.
            Assert.True(PMPRoute.StringValidity("ルートルートルー"));
            Assert.False(PMPRoute.StringValidity("ルートルートルーx"));
            Assert.False(PMPRoute.StringValidity("\U0001F600"));
        }
    }
}
