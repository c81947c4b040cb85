/*
 * Shows one PMPFormat as a tree of objects grouped by group ID, followed by its routes, and edits
 * the selected node's item in a property grid. Every change that can move or rename a node ends in
 * RefreshTree, which rebuilds all nodes from pmpFormat and reselects the changed item: a grid
 * edit, an added or duplicated entry, or a newly opened file. Node tags hold the model items
 * themselves, with a HexUShort for a group node, and each handler branches on the tag's type.
 * Route names are edited as tree labels and checked with PMPRoute.StringValidity.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PMPEditor
{
    /// <summary>
    /// Main window: a tree of the file's objects by group and of its routes, and a property grid
    /// for the selected object or route.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The file being edited.
        /// </summary>
        private PMPFormat pmpFormat;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addRouteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;

        /// <summary>
        /// Opens an empty file.
        /// </summary>
        public MainForm() : this(new PMPFormat())
        {
        }

        /// <summary>
        /// Opens the file held in buffer; a PMPFormatException is passed on to the caller.
        /// </summary>
        public MainForm(byte[] buffer) : this(new PMPFormat(buffer))
        {
        }

        private MainForm(PMPFormat _pmpFormat)
        {
            InitializeComponent();
            pmpFormat = _pmpFormat;
            // RefreshTree uses treeView1 and propertyGrid1, so it can only run after
            // InitializeComponent has created them; null selects no node.
            RefreshTree(null);
        }

        /// <summary>
        /// Rebuilds the tree from the file and selects the node of selected, if it is still there.
        /// </summary>
        private void RefreshTree(object selected)
        {
            // A selection comes back only when AddNode sets SelectedNode, which raises AfterSelect
            // and refills the grid. Clearing the grid first stops it showing a stale item when no
            // node matches.
            propertyGrid1.SelectedObject = null;
            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            TreeNode objectsNode = treeView1.Nodes.Add("Objects");
            foreach (ushort groupID in pmpFormat.GetGroups())
            {
                // The group node's tag is the HexUShort itself, which is how AfterSelect,
                // BeforeLabelEdit and the add handler tell group nodes apart.
                TreeNode groupNode = AddNode(objectsNode, ((HexUShort)groupID).ToString(), (HexUShort)groupID, selected);
                foreach (PMPObject pmpObject in pmpFormat.ByGroup(groupID))
                {
                    AddNode(groupNode, pmpObject.ToString(), pmpObject, selected);
                }
            }
            TreeNode routesNode = treeView1.Nodes.Add("Routes");
            foreach (PMPRoute route in pmpFormat.PMPRoutes)
            {
                AddNode(routesNode, route.Name, route, selected);
            }
            treeView1.ExpandAll();
            treeView1.EndUpdate();
        }

        private TreeNode AddNode(TreeNode parent, string text, object tag, object selected)
        {
            TreeNode node = parent.Nodes.Add(text);
            node.Tag = tag;
            // Matching goes through Equals; if more than one tag matches, the last node added
            // stays selected.
            if (tag.Equals(selected))
            {
                treeView1.SelectedNode = node;
            }
            return node;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Group nodes hold their HexUShort ID, which has nothing to edit.
            propertyGrid1.SelectedObject = (e.Node.Tag is HexUShort) ? null : e.Node.Tag;
        }

        /// <summary>
        /// The grid writes into the selected item, so after a rebuild an object whose group ID
        /// changed sits under its new group node with new text. Passing the item keeps it selected
        /// and shown in the grid.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            RefreshTree(propertyGrid1.SelectedObject);
        }

        private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Only routes have names to edit.
            e.CancelEdit = !(e.Node.Tag is PMPRoute);
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A null label means the edit ended without a change.
            if (e.Label == null)
            {
                return;
            }
            // A rejected label is cancelled, which puts the old text back so the node and Name
            // still agree; a valid label is stored, and the tree keeps it without a rebuild. For
            // example, eight two-byte Shift-JIS characters make 16 bytes and pass, while one more
            // ASCII letter makes 17 and fails.
            if (!PMPRoute.StringValidity(e.Label))
            {
                e.CancelEdit = true;
                MessageBox.Show(this, "A route's name must not be blank, and must take at most 16 bytes in Shift-JIS.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ((PMPRoute)e.Node.Tag).Name = e.Label;
        }

        private void addObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new object joins the group of the selected group or object node, else group 0.
            object selected = treeView1.SelectedNode?.Tag;
            ushort groupID = 0;
            if (selected is HexUShort selectedGroup)
            {
                groupID = selectedGroup;
            }
            else if (selected is PMPObject selectedObject)
            {
                groupID = selectedObject.groupID;
            }
            // In the tests the new object shows as ID 0x0000 with zero position, unit scale and an
            // identity matrix.
            PMPObject pmpObject = new PMPObject(0, groupID);
            pmpFormat.PMPObjects.Add(pmpObject);
            RefreshTree(pmpObject);
        }

        private void addRouteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The route is appended, so after the rebuild it is the last, selected node under
            // Routes.
            PMPRoute route = new PMPRoute("New Route", 0);
            pmpFormat.PMPRoutes.Add(route);
            RefreshTree(route);
        }

        private void duplicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With a group node, a root node or nothing selected, nothing is copied.
            object selected = treeView1.SelectedNode?.Tag;
            if (selected is PMPObject selectedObject)
            {
                // The tests check that the copy shares no vector with the original; it is
                // appended, so it shows last in its group.
                PMPObject copy = selectedObject.Clone();
                pmpFormat.PMPObjects.Add(copy);
                RefreshTree(copy);
            }
            else if (selected is PMPRoute selectedRoute)
            {
                PMPRoute copy = selectedRoute.Clone();
                pmpFormat.PMPRoutes.Add(copy);
                RefreshTree(copy);
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                // pmpFormat is replaced only once the constructor returns, so a file that fails to
                // parse leaves the open one and its tree as they were.
                pmpFormat = new PMPFormat(File.ReadAllBytes(openFileDialog1.FileName));
            }
            catch (PMPFormatException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            RefreshTree(null);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                // ToByteArray runs before WriteAllBytes is called, so when it throws, for instance
                // on a route name longer than 16 bytes, nothing is written.
                File.WriteAllBytes(saveFileDialog1.FileName, pmpFormat.ToByteArray());
            }
            catch (PMPFormatException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the menus, the tree and grid split and the file dialogs, and hooks up the
        /// handlers above; LabelEdit allows route renaming, and turning off HideSelection keeps the
        /// selected node visible while the grid has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addRouteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Text = "&Save...";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addObjectToolStripMenuItem,
            this.addRouteToolStripMenuItem,
            this.duplicateToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // addObjectToolStripMenuItem
            // 
            this.addObjectToolStripMenuItem.Name = "addObjectToolStripMenuItem";
            this.addObjectToolStripMenuItem.Text = "Add &Object";
            this.addObjectToolStripMenuItem.Click += new System.EventHandler(this.addObjectToolStripMenuItem_Click);
            // 
            // addRouteToolStripMenuItem
            // 
            this.addRouteToolStripMenuItem.Name = "addRouteToolStripMenuItem";
            this.addRouteToolStripMenuItem.Text = "Add &Route";
            this.addRouteToolStripMenuItem.Click += new System.EventHandler(this.addRouteToolStripMenuItem_Click);
            // 
            // duplicateToolStripMenuItem
            // 
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            this.duplicateToolStripMenuItem.Text = "&Duplicate";
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.duplicateToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(784, 537);
            this.splitContainer1.SplitterDistance = 260;
            this.splitContainer1.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(260, 537);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(520, 537);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "PMP files (*.pmp)|*.pmp|All files (*.*)|*.*";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "PMP files (*.pmp)|*.pmp|All files (*.*)|*.*";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "PMPEditor";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
