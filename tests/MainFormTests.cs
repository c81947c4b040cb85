/*
 * Checks start-up with a valid file argument, an invalid one, or none. It also checks the resolver
 * that loads WiiHexEdit from the executable's resource, and that grid edits flow back into the
 * tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PMPEditor.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The tree text Ui.Describe gives for the unchanged sample file.
        /// </summary>
        private const string SampleTree = "Objects(0x000A(0x0001,0x0003),0x0003(0x0002)),Routes(ルート,two)";

        [Fact]
        public void Start_OpensTheGivenFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, SampleFile.Build());
            Ui.RunProgram(new[] { path }, form => Assert.Equal(SampleTree, Ui.Describe(Ui.Find<TreeView>(form).Single().Nodes)));
            File.Delete(path);
        }

        [Fact]
        public void Start_OpensTheEmptyEditorWithoutAFileOrWithAnInvalidOne()
        {
            string path = Path.GetTempFileName();
            // Dropping the first byte shifts every field, so the file fails to load and the editor
            // starts empty, as with no argument.
            File.WriteAllBytes(path, SampleFile.Build().Skip(1).ToArray());
            foreach (string[] args in new[] { new string[0], new[] { path } })
            {
                Ui.RunProgram(args, form => Assert.Equal("Objects,Routes", Ui.Describe(Ui.Find<TreeView>(form).Single().Nodes)));
            }
            File.Delete(path);
        }

        [Fact]
        public void Start_LoadsWiiHexEditFromTheExesOwnResource()
        {
            MethodInfo resolve = typeof(MainForm).Assembly.EntryPoint.DeclaringType.GetMethod("CurrentDomain_AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Static);
            // The handler is private, so it is found and called by reflection with a null sender.
            Assembly wiiHexEdit = (Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs("WiiHexEdit") });
            Assert.NotNull(wiiHexEdit.GetType("WiiHexEdit.ParameterConverter"));
            // A full assembly name gets the same instance as the simple name, while a different
            // name gets null.
            Assert.Same(wiiHexEdit, resolve.Invoke(null, new object[] { null, new ResolveEventArgs("WiiHexEdit, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") }));
            Assert.Null(resolve.Invoke(null, new object[] { null, new ResolveEventArgs("PMPEditor.resources, Version=1.0.0.0, Culture=de, PublicKeyToken=null") }));
        }

        [Fact]
        public void Grid_EditsTheSelectedObject_AndTheTreeFollowsItsIDs()
        {
            using (MainForm form = new MainForm(SampleFile.Build()))
            {
                form.Show();
                TreeView tree = Ui.Find<TreeView>(form).Single();
                PropertyGrid grid = Ui.Find<PropertyGrid>(form).Single();
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                PMPObject pmpObject = Assert.IsType<PMPObject>(grid.SelectedObject);

                pmpObject.objectID = 7;
                pmpObject.groupID = 3;
                // The fields are set directly, and the grid's change event is raised as an edit in
                // the grid would raise it.
                Ui.Raise(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(grid.SelectedGridItem, (ushort)1));

                // Object 0x0007 now sits first in group 0x0003, which is now listed before 0x000A,
                // and it stays selected.
                Assert.Equal("Objects(0x0003(0x0007,0x0002),0x000A(0x0003)),Routes(ルート,two)", Ui.Describe(tree.Nodes));
                Assert.Same(pmpObject, grid.SelectedObject);
            }
        }
    }
}
