/*
 * Lets a user edit a 3×3 Matrix in a modal dialog from a property grid. MatrixEditor gets the
 * host's Windows Forms editor service and opens MatrixEditorForm loaded through SetMatrix. After
 * the dialog closes, it reads confirmed to choose between GetMatrix and the untouched original.
 * The nine SinglePrecisionControl cells are the only state carried between SetMatrix and
 * GetMatrix.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PMPEditor
{
    public class MatrixEditorForm : Form
    {
        /// <summary>
        /// Fills one grid column per matrix column: spc0n gets XColumn, spc1n YColumn and spc2n
        /// ZColumn, with n = 0, 1, 2 for X, Y, Z. This matches the column and row each cell is
        /// given in InitializeComponent.
        /// </summary>
        public void SetMatrix(Matrix matrix)
        {
            spc00.SingleValue = matrix.XColumn.X;
            spc01.SingleValue = matrix.XColumn.Y;
            spc02.SingleValue = matrix.XColumn.Z;
            spc10.SingleValue = matrix.YColumn.X;
            spc11.SingleValue = matrix.YColumn.Y;
            spc12.SingleValue = matrix.YColumn.Z;
            spc20.SingleValue = matrix.ZColumn.X;
            spc21.SingleValue = matrix.ZColumn.Y;
            spc22.SingleValue = matrix.ZColumn.Z;
        }
        /// <summary>
        /// Builds a new Matrix from the cell values on every call, passing the vectors in the
        /// XColumn, YColumn, ZColumn order that SetMatrix reads.
        /// </summary>
        public Matrix GetMatrix()
        {
            return new Matrix(new Vector[]
            {
                new Vector(new float[]
                {
                    spc00.SingleValue,
                    spc01.SingleValue,
                    spc02.SingleValue
                }),
                new Vector(new float[]
                {
                    spc10.SingleValue,
                    spc11.SingleValue,
                    spc12.SingleValue
                }),
                new Vector(new float[]
                {
                    spc20.SingleValue,
                    spc21.SingleValue,
                    spc22.SingleValue
                })
            });
        }
        
        /// <summary>
        /// Set to true only by the OK handler, so closing the dialog any other way leaves it false
        /// and EditValue keeps the old value.
        /// </summary>
        public bool confirmed;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label openBrk;
        private System.Windows.Forms.Label closeBrk;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private SinglePrecisionControl spc00;
        private SinglePrecisionControl spc01;
        private SinglePrecisionControl spc02;
        private SinglePrecisionControl spc10;
        private SinglePrecisionControl spc11;
        private SinglePrecisionControl spc12;
        private SinglePrecisionControl spc20;
        private SinglePrecisionControl spc21;
        private SinglePrecisionControl spc22;
        private System.Windows.Forms.Button button1;

        public MatrixEditorForm()
        {
            InitializeComponent();
        }
        public MatrixEditorForm(Matrix _matrix)
        {
            InitializeComponent();
            SetMatrix(_matrix);
        }

        /// <summary>
        /// The flag is set before Close, so it is already true when ShowDialog returns in
        /// EditValue.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MatrixEditorForm));
            this.openBrk = new System.Windows.Forms.Label();
            this.closeBrk = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.spc00 = new PMPEditor.SinglePrecisionControl();
            this.spc01 = new PMPEditor.SinglePrecisionControl();
            this.spc02 = new PMPEditor.SinglePrecisionControl();
            this.spc10 = new PMPEditor.SinglePrecisionControl();
            this.spc11 = new PMPEditor.SinglePrecisionControl();
            this.spc12 = new PMPEditor.SinglePrecisionControl();
            this.spc20 = new PMPEditor.SinglePrecisionControl();
            this.spc21 = new PMPEditor.SinglePrecisionControl();
            this.spc22 = new PMPEditor.SinglePrecisionControl();            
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
            this.closeBrk.Location = new System.Drawing.Point(358, 16);
            this.closeBrk.Name = "closeBrk";
            this.closeBrk.Size = new System.Drawing.Size(130, 193);
            this.closeBrk.TabIndex = 1;
            this.closeBrk.Text = "]";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.spc00, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.spc10, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.spc20, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.spc01, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.spc11, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.spc22, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.spc21, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.spc02, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.spc12, 1, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(148, 50);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(204, 159);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // spc00
            // 
            this.spc00.Location = new System.Drawing.Point(3, 3);
            this.spc00.Name = "spc00";
            this.spc00.SingleValue = 0F;
            this.spc00.Size = new System.Drawing.Size(61, 24);
            this.spc00.TabIndex = 0;
            // 
            // spc01
            // 
            this.spc01.Location = new System.Drawing.Point(3, 56);
            this.spc01.Name = "spc01";
            this.spc01.SingleValue = 0F;
            this.spc01.Size = new System.Drawing.Size(61, 24);
            this.spc01.TabIndex = 1;
            // 
            // spc02
            // 
            this.spc02.Location = new System.Drawing.Point(3, 109);
            this.spc02.Name = "spc02";
            this.spc02.SingleValue = 0F;
            this.spc02.Size = new System.Drawing.Size(62, 24);
            this.spc02.TabIndex = 2;
            // 
            // spc10
            // 
            this.spc10.Location = new System.Drawing.Point(71, 3);
            this.spc10.Name = "spc10";
            this.spc10.SingleValue = 0F;
            this.spc10.Size = new System.Drawing.Size(61, 24);
            this.spc10.TabIndex = 3;
            // 
            // spc11
            // 
            this.spc11.Location = new System.Drawing.Point(71, 56);
            this.spc11.Name = "spc11";
            this.spc11.SingleValue = 0F;
            this.spc11.Size = new System.Drawing.Size(61, 24);
            this.spc11.TabIndex = 4;
            // 
            // spc12
            // 
            this.spc12.Location = new System.Drawing.Point(71, 109);
            this.spc12.Name = "spc12";
            this.spc12.SingleValue = 0F;
            this.spc12.Size = new System.Drawing.Size(62, 24);
            this.spc12.TabIndex = 5;
            // 
            // spc20
            // 
            this.spc20.Location = new System.Drawing.Point(139, 3);
            this.spc20.Name = "spc20";
            this.spc20.SingleValue = 0F;
            this.spc20.Size = new System.Drawing.Size(61, 24);
            this.spc20.TabIndex = 6;
            // 
            // spc21
            // 
            this.spc21.Location = new System.Drawing.Point(139, 56);
            this.spc21.Name = "spc21";
            this.spc21.SingleValue = 0F;
            this.spc21.Size = new System.Drawing.Size(61, 24);
            this.spc21.TabIndex = 7;
            // 
            // spc22
            // 
            this.spc22.Location = new System.Drawing.Point(139, 109);
            this.spc22.Name = "spc22";
            this.spc22.SingleValue = 0F;
            this.spc22.Size = new System.Drawing.Size(62, 24);
            this.spc22.TabIndex = 8;            
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(413, 240);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // MatrixEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(501, 275);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.closeBrk);
            this.Controls.Add(this.openBrk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MatrixEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit Matrix";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
    public class MatrixEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        /// <summary>
        /// Without an editor service the value comes back unchanged. GetMatrix is read inside the
        /// using block, before the form is disposed.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            using (var mef = new MatrixEditorForm((Matrix)value))
            {
                service.ShowDialog(mef);
                return mef.confirmed ? mef.GetMatrix() : value;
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
