/*
 * Lets a user edit a three-component Vector in a modal dialog from a property grid. VectorEditor
 * gets the host's Windows Forms editor service and opens VectorEditorForm filled through
 * SetVector. It returns GetVector only if the OK button set confirmed, and otherwise the original
 * value. The three cells are stacked in a single column, X on top, and are the only state carried
 * between SetVector and GetVector.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PMPEditor
{
    public class VectorEditorForm : Form
    {
        public void SetVector(Vector vector)
        {
            spc00.SingleValue = vector.X;
            spc01.SingleValue = vector.Y;
            spc02.SingleValue = vector.Z;
        }
        /// <summary>
        /// Builds a new Vector from the three cells on each call, in the X, Y, Z order SetVector
        /// fills them.
        /// </summary>
        public Vector GetVector()
        {
            return new Vector(new float[]
            {
                spc00.SingleValue,
                spc01.SingleValue,
                spc02.SingleValue
            });
        }
        
        /// <summary>
        /// Set to true only by the OK handler; closing the window any other way leaves it false,
        /// which EditValue treats as cancel.
        /// </summary>
        public bool confirmed;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label openBrk;
        private System.Windows.Forms.Label closeBrk;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private SinglePrecisionControl spc00;
        private SinglePrecisionControl spc01;
        private SinglePrecisionControl spc02;
        private System.Windows.Forms.Button button1;

        public VectorEditorForm()
        {
            InitializeComponent();
        }
        public VectorEditorForm(Vector _vector)
        {
            InitializeComponent();
            SetVector(_vector);
        }

        /// <summary>
        /// The flag is set before Close so it is already true when ShowDialog returns in EditValue.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            confirmed = true;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VectorEditorForm));
            this.openBrk = new System.Windows.Forms.Label();
            this.closeBrk = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.spc00 = new PMPEditor.SinglePrecisionControl();
            this.spc01 = new PMPEditor.SinglePrecisionControl();
            this.spc02 = new PMPEditor.SinglePrecisionControl();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openBrk
            // 
            this.openBrk.AutoSize = true;
            this.openBrk.Font = new System.Drawing.Font("Microsoft Sans Serif", 128.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openBrk.Location = new System.Drawing.Point(12, 16);
            this.openBrk.Name = "openBrk";
            this.openBrk.Size = new System.Drawing.Size(130, 193);
            this.openBrk.TabIndex = 0;
            this.openBrk.Text = "[";
            // 
            // closeBrk
            // 
            this.closeBrk.AutoSize = true;
            this.closeBrk.Font = new System.Drawing.Font("Microsoft Sans Serif", 128.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeBrk.Location = new System.Drawing.Point(239, 16);
            this.closeBrk.Name = "closeBrk";
            this.closeBrk.Size = new System.Drawing.Size(130, 193);
            this.closeBrk.TabIndex = 1;
            this.closeBrk.Text = "]";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.spc00, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.spc01, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.spc02, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(148, 50);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(71, 159);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // spc00
            // 
            this.spc00.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spc00.Location = new System.Drawing.Point(3, 3);
            this.spc00.Name = "spc00";
            this.spc00.SingleValue = 0F;
            this.spc00.Size = new System.Drawing.Size(65, 47);
            this.spc00.TabIndex = 0;
            // 
            // spc01
            // 
            this.spc01.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spc01.Location = new System.Drawing.Point(3, 56);
            this.spc01.Name = "spc01";
            this.spc01.SingleValue = 0F;
            this.spc01.Size = new System.Drawing.Size(65, 47);
            this.spc01.TabIndex = 1;
            // 
            // spc02
            // 
            this.spc02.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spc02.Location = new System.Drawing.Point(3, 109);
            this.spc02.Name = "spc02";
            this.spc02.SingleValue = 0F;
            this.spc02.Size = new System.Drawing.Size(65, 47);
            this.spc02.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(294, 240);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // VectorEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(381, 275);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.closeBrk);
            this.Controls.Add(this.openBrk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VectorEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit Vector";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
    public class VectorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        /// <summary>
        /// The value comes back unchanged when there is no editor service. GetVector is read inside
        /// the using block, before the form is disposed.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            using (var vef = new VectorEditorForm((Vector)value))
            {
                service.ShowDialog(vef);
                return vef.confirmed ? vef.GetVector() : value;
            }
        }
        /// <summary>
        /// No thumbnail is painted beside the value in the grid.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
