/*
 * Runs the vector, matrix and byte editors against scripted dialog answers. An OK answer with
 * usable text must give the new value. A closed dialog, or byte text of the wrong length, must
 * hand back the very object passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PMPEditor.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// The dialog's fields column by column, top to bottom.
        /// </summary>
        private static Control[] Fields(Form dialog)
        {
            TableLayoutPanel table = Ui.Find<TableLayoutPanel>(dialog).Single();
            // Index i maps to column i / RowCount and row i % RowCount. In a three-row table, i =
            // 4 is column 1, row 1, and the first three fields make the left column.
            return Enumerable.Range(0, table.ColumnCount * table.RowCount).Select(i => table.GetControlFromPosition(i / table.RowCount, i % table.RowCount)).ToArray();
        }

        [Fact]
        public void VectorDialog_GivesTheNewVectorOnOk_AndKeepsTheOldOneOtherwise()
        {
            object vector = new Vector(1f, 2f, 3f);
            VectorEditor editor = new VectorEditor();
            // Text that is not a number keeps the field's last good value.
            Assert.Equal("(4.5, 2, -6)", editor.EditValue(null, DialogAnswer.Ok<Control>(Fields, "4.5", "two", "-6"), vector).ToString());
            Assert.Same(vector, editor.EditValue(null, DialogAnswer.Closed, vector));
        }

        [Fact]
        public void MatrixDialog_FillsTheLeftColumnWithXColumn_AndKeepsTheOldMatrixUnlessOk()
        {
            object matrix = new Matrix(new float[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } });
            MatrixEditor editor = new MatrixEditor();
            // Only the left column gets new text, and it becomes the first triple of the printed
            // matrix; the other fields keep their values.
            Matrix edited = (Matrix)editor.EditValue(null, DialogAnswer.Ok<Control>(Fields, "-1", "-2", "-3"), matrix);
            Assert.Equal("(-1, -2, -3), (4, 5, 6), (7, 8, 9)", edited.ToString());
            Assert.Same(matrix, editor.EditValue(null, DialogAnswer.Closed, matrix));
        }

        [Fact]
        public void ByteDialog_EditsAnObjectsBytesAsHex_AtTheirOwnLength()
        {
            PMPObject pmpObject = new PMPFormat(SampleFile.Build()).PMPObjects[0];
            UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(pmpObject)["extraParam"].GetEditor(typeof(UITypeEditor));
            // Sixteen mixed-case pairs match the sixteen bytes SampleFile gives extraParam.
            string hex = string.Join(" ", Enumerable.Repeat("aB", 16));

            Assert.Equal(Enumerable.Repeat((byte)0xAB, 16), (byte[])editor.EditValue(null, DialogAnswer.Ok<TextBox>(dialog => Ui.Find<TextBox>(dialog).ToList(), hex), pmpObject.extraParam));
            // "AB CD" is two bytes, not sixteen, so the old array comes back.
            Assert.Same(pmpObject.extraParam, editor.EditValue(null, DialogAnswer.Ok<TextBox>(dialog => Ui.Find<TextBox>(dialog).ToList(), "AB CD"), pmpObject.extraParam));
        }
    }
}
