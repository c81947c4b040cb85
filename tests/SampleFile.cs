/*
 * Builds the sample bytes part by part and takes the header's offsets from the sizes of those
 * parts, so they match the data that follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PMPEditor.Tests
{
    /// <summary>
    /// Builds a PMP file by hand, big-endian: objects 0x0001 and 0x0003 in group 0x000A and
    /// 0x0002 in group 0x0003, then the routes "ルート" (two points) and "two" (one point).
    /// </summary>
    internal static class SampleFile
    {
        public static byte[] Build()
        {
            List<byte> objects = new List<byte>();
            objects.AddRange(Object(0x000A, 0x0001, 0u));
            objects.AddRange(Object(0x0003, 0x0002, 1u));
            objects.AddRange(Object(0x000A, 0x0003, uint.MaxValue));
            byte[] routes = Route(2, 5, "ルート", 0).Concat(Route(1, 6, "two", 2)).ToArray();
            // Point i holds the floats (i, i+1, i+2), then 8 bytes ending in i: 20 bytes each.
            byte[] points = Enumerable.Range(0, 3).SelectMany(i => Floats(i, i + 1, i + 2).Concat(new byte[] { 1, 2, 3, 4, 5, 6, 7, (byte)i })).ToArray();

            byte[] header = new byte[0x80];
            Encoding.ASCII.GetBytes("PMPF").CopyTo(header, 0);
            Words(2, 3, 2, 3).CopyTo(header, 0x10);
            // Each object is 0x58 bytes, so objects start at 0x80, routes at 0x188 and points at
            // 0x1C8.
            Words(4, 0x80, 0x80 + objects.Count, 0x80 + objects.Count + routes.Length).CopyTo(header, 0x40);
            return header.Concat(objects).Concat(routes).Concat(points).ToArray();
        }

        private static IEnumerable<byte> Object(ushort groupID, ushort objectID, uint mode)
        {
            // Layout: group ID, object ID, 4 bytes, then 15 floats starting with the position
            // (1.5, 2.5, 3.5), then the 4-byte mode and the bytes 0 to 15. That makes 88 bytes in
            // all.
            return Words(2, groupID, objectID).Concat(new byte[] { 9, 8, 7, 6 })
                .Concat(Floats(1.5f, 2.5f, 3.5f, 1, 1, 1, 1, 0, 0, 0, 1, 0, 0, 0, 1))
                .Concat(Words(4, mode)).Concat(Enumerable.Range(0, 16).Select(i => (byte)i));
        }

        private static IEnumerable<byte> Route(ushort pointCount, ushort groupID, string name, ushort firstPoint)
        {
            // A 0x20-byte route holds the point count at 0, the group at 6, the code page 932 name
            // at 8 and the first point index at 0x1A; other bytes stay zero.
            byte[] route = new byte[0x20];
            Words(2, pointCount).CopyTo(route, 0);
            Words(2, groupID).CopyTo(route, 6);
            Encoding.GetEncoding(932).GetBytes(name).CopyTo(route, 8);
            Words(2, firstPoint).CopyTo(route, 0x1A);
            return route;
        }

        /// <summary>
        /// Each value as a big-endian word of size bytes.
        /// </summary>
        public static byte[] Words(int size, params long[] values)
        {
            // Most significant byte first: Words(2, 0x0A) gives 00 0A, and Words(4, 0x80) gives 00
            // 00 00 80.
            return values.SelectMany(value => Enumerable.Range(0, size).Select(i => (byte)(value >> (8 * (size - 1 - i))))).ToArray();
        }

        private static IEnumerable<byte> Floats(params float[] values)
        {
            // Each float goes out as its IEEE 754 bits, so 1f becomes 3F 80 00 00.
            return Words(4, values.Select(value => (long)BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)).ToArray());
        }
    }
}
