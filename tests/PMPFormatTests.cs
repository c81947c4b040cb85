/*
 * Checks PMPFormat against SampleFile: an exact byte round trip, rejection of headers that
 * disagree with the data, point layout on save, and the Vector conversions.
 */
using System.Linq;
using Xunit;

namespace PMPEditor.Tests
{
    public class PMPFormatTests
    {
        [Fact]
        public void Save_GivesTheLoadedBytesBack_AndRefusesOverlongRouteNames()
        {
            byte[] file = SampleFile.Build();
            PMPFormat pmpFormat = new PMPFormat(file);
            Assert.Equal(file, pmpFormat.ToByteArray());

            // Setting the name is allowed; only saving refuses its 17 bytes.
            pmpFormat.PMPRoutes[1].Name = new string('x', 17);
            Assert.Equal("A route's name is too long.", Assert.Throws<PMPFormatException>(() => pmpFormat.ToByteArray()).Message);
        }

        [Fact]
        public void Load_RejectsFilesThatDisagreeWithTheirHeader()
        {
            // 0x7F bytes, one less than the 0x80-byte header.
            Rejects(SampleFile.Build().Take(0x7F).ToArray(), "The file is too short to be a valid PMP file.");
            // Each patch changes one field. Offset 3 is the magic's last byte, and the header
            // length at 0x40 goes from 0x80 to 0x84. The object, route and point counts at 0x10,
            // 0x12 and 0x14 move off their true values of 3, 2 and 3.
            Rejects(Patched(0x03, 1, 'G'), "The file magic is invalid.");
            Rejects(Patched(0x40, 4, 0x84), "The header length is invalid.");
            Rejects(Patched(0x10, 2, 2), "The amount of objects in the file doesn't match the file's offsets.");
            Rejects(Patched(0x12, 2, 1), "The amount of routes in the file doesn't match the file's offsets.");
            Rejects(Patched(0x14, 2, 4), "The amount of points in the file doesn't match the file's offsets.");
            // Offset 0x44 in the first object is its 4-byte mode word, 0 in the sample, set here
            // to 2.
            Rejects(Patched(0x80 + 0x44, 4, 2), "The parameters are invalid.");
        }

        [Fact]
        public void Save_PutsEachRoutesPointsAfterThoseOfTheRoutesBefore()
        {
            PMPFormat pmpFormat = new PMPFormat(SampleFile.Build());
            // As the grid's collection editor adds and reorders points.
            pmpFormat.PMPRoutes[0].Points.Add(new PMPPoint());
            // After the add, the points are (0, 1, 2), (1, 2, 3) and (0, 0, 0), so reversing gives
            // the order asserted below.
            pmpFormat.PMPRoutes[0].Points.Reverse();

            PMPFormat saved = new PMPFormat(pmpFormat.ToByteArray());
            Assert.Equal(new[] { "(0, 0, 0)", "(1, 2, 3)", "(0, 1, 2)" }, saved.PMPRoutes[0].Points.Select(point => point.ToString()));
            // The second route's point must still be sample point 2, whose extra bytes end in 2,
            // though the first route now has three points.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 2 }, saved.PMPRoutes[1].Points.Single().ExtraParams);
        }

        [Fact]
        public void Vector_ConvertsToAMatrix_AndVectorsMakeARoute()
        {
            // Column i of the matrix starts with item i; all else is zero.
            Matrix matrix = new Vector(1f, 2f, 3f);
            Assert.Equal("(1, 0, 0), (2, 0, 0), (3, 0, 0)", matrix.ToString());
            Assert.Equal(new[] { "(1, 2, 3)", "(4, 5, 6)" }, new PMPRoute(new Vector(1f, 2f, 3f), new Vector(4f, 5f, 6f)).Points.Select(point => point.ToString()));
        }

        private static byte[] Patched(int offset, int size, long value)
        {
            byte[] file = SampleFile.Build();
            SampleFile.Words(size, value).CopyTo(file, offset);
            return file;
        }

        private static void Rejects(byte[] file, string message)
        {
            Assert.Equal(message, Assert.Throws<PMPFormatException>(() => new PMPFormat(file)).Message);
        }
    }
}
