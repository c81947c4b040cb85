/*
 * Reads and writes a binary container with a fixed 0x80-byte header, followed by a section of
 * fixed-size object records, then route records, then point records. PMPFormat(byte[]) checks the
 * magic, the stored header length and that the section offsets agree exactly with the three counts
 * and the buffer length. It then hands each slice to PMPObject or PMPRoute. ToByteArray reverses
 * this, laying the sections out back to back from 0x80 and rewriting the counts and section
 * offsets. Points are not kept at file level: they are gathered from each route's Points in route
 * order when writing. PMPObject handles the 0x58-byte object record both ways, and every
 * validation failure raises PMPFormatException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using WiiHexEdit;

namespace PMPEditor
{
    public class PMPFormat
    {
        /// <summary>
        /// Compared byte for byte against the first four bytes of a file, and written back at
        /// offset 0.
        /// </summary>
        private static readonly byte[] fileMagic = { 0x50, 0x4D, 0x50, 0x46 };
        /// <summary>
        /// Also the start of the object section: the reader requires the uint at 0x40 to equal it,
        /// and the writer stores it there.
        /// </summary>
        public const int HEADER_LENGTH = 0x80;

        public List<PMPObject> PMPObjects;
        public List<PMPRoute> PMPRoutes;

        /// <summary>
        /// The query is deferred, so it filters PMPObjects as they are when enumerated, not when
        /// called.
        /// </summary>
        public IEnumerable<PMPObject> ByGroup(ushort groupID)
        {
            return PMPObjects.Where(pmpObj => pmpObj.groupID == groupID);
        }
        /// <summary>
        /// Each group ID appears once, however many objects share it.
        /// </summary>
        public IEnumerable<ushort> GetGroups()
        {
            return PMPObjects.Select(pmpObj => pmpObj.groupID).Distinct();
        }

        public PMPFormat()
        {
            PMPObjects = new List<PMPObject>();
            PMPRoutes = new List<PMPRoute>();
        }

        /// <summary>
        /// Throws PMPFormatException unless every size and offset is consistent, so a partly valid
        /// buffer never yields a partly filled instance.
        /// </summary>
        public PMPFormat(byte[] buffer)
        {
            // Ensures the header reads at 0x10 to 0x4B below stay inside the buffer.
            if (buffer.Length < HEADER_LENGTH)
            {
                throw new PMPFormatException("The file is too short to be a valid PMP file.");
            }
            if (!buffer.Take(4).SequenceEqual(fileMagic))
            {
                throw new PMPFormatException("The file magic is invalid.");
            }
            if (ParameterConverter.GetUInt(buffer, 0x40) != HEADER_LENGTH)
            {
                throw new PMPFormatException("The header length is invalid.");
            }

            // The three counts sit at 0x10, 0x12 and 0x14 as 16-bit values.
            ushort objectCount = ParameterConverter.GetUShort(buffer, 0x10);
            ushort routeCount = ParameterConverter.GetUShort(buffer, 0x12);
            ushort pointCount = ParameterConverter.GetUShort(buffer, 0x14);
            // The uint at 0x44 is where route records begin (the end of object data), and the uint
            // at 0x48 is where point records begin. The writer stores them in that same sense.
            uint objectDataOffset = ParameterConverter.GetUInt(buffer, 0x44);
            uint routeDataOffset = ParameterConverter.GetUInt(buffer, 0x48);

            // Example: 2 objects need 0x80 + 2 × 0x58 = 0x130 at 0x44. The next check adds
            // routeCount × ROUTE_LENGTH to that to get the value required at 0x48.
            if (objectDataOffset != ((objectCount * PMPObject.OBJECT_LENGTH) + HEADER_LENGTH))
            {
                throw new PMPFormatException("The amount of objects in the file doesn't match the file's offsets.");
            }
            if (routeDataOffset != ((routeCount * PMPRoute.ROUTE_LENGTH) + objectDataOffset))
            {
                throw new PMPFormatException("The amount of routes in the file doesn't match the file's offsets.");
            }
            // An exact match is required, so trailing bytes after the last point are rejected as
            // well as missing ones.
            if (buffer.Length != ((pointCount * PMPPoint.POINT_LENGTH) + routeDataOffset))
            {
                throw new PMPFormatException("The amount of points in the file doesn't match the file's offsets.");
            }

            // Creates lists already sized to the counts (filled with nulls), so the loops can
            // assign by index.
            PMPObjects = new PMPObject[objectCount].ToList();
            PMPRoutes = new PMPRoute[routeCount].ToList();

            // Object i occupies 0x58 bytes starting at 0x80 + i × 0x58.
            for (int i = 0; i < objectCount; i++)
            {
                PMPObjects[i] = new PMPObject(buffer.Skip((i * PMPObject.OBJECT_LENGTH) + HEADER_LENGTH).Take(PMPObject.OBJECT_LENGTH).ToArray());
            }

            // Every route receives the whole point section from its start, not just its own
            // points.
            byte[] pointBuffer = buffer.Skip((int)routeDataOffset).ToArray();

            // Route i starts at the 0x44 offset plus i × ROUTE_LENGTH.
            for (int i = 0; i < routeCount; i++)
            {
                PMPRoutes[i] = new PMPRoute(buffer.Skip((int)((i * PMPRoute.ROUTE_LENGTH) + objectDataOffset)).Take(PMPRoute.ROUTE_LENGTH).ToArray(), pointBuffer);
            }
        }

        /// <summary>
        /// Offsets are computed from the current list sizes, so any stored offsets from a loaded
        /// file are not reused. Header bytes not written below stay zero.
        /// </summary>
        public byte[] ToByteArray()
        {
            int objectCount = PMPObjects.Count;
            int objectDataLength = (PMPObject.OBJECT_LENGTH * objectCount);
            byte[] objectData = new byte[objectDataLength];
            for (int i = 0; i < objectCount; i++)
            {
                PMPObjects[i].ToByteArray().CopyTo(objectData, (PMPObject.OBJECT_LENGTH * i));
            }

            int routeCount = PMPRoutes.Count;
            int routeDataLength = (PMPRoute.ROUTE_LENGTH * routeCount);
            byte[] routeData = new byte[routeDataLength];
            
            // Points are concatenated in route order, so the point section follows the route list
            // order.
            List<PMPPoint> allPoints = new List<PMPPoint>();
            // The same counter is passed by ref through every route in order, so whatever a route
            // does to it is seen by the next route.
            ushort pointID = 0;
            for (int i = 0; i < routeCount; i++)
            {
                // Route i is written at i × ROUTE_LENGTH within the route section, mirroring the
                // reader's layout.
                PMPRoutes[i].ToByteArray(ref pointID).CopyTo(routeData, (PMPRoute.ROUTE_LENGTH * i));
                allPoints.AddRange(PMPRoutes[i].Points);
            }

            int pointCount = allPoints.Count;
            int pointDataLength = (PMPPoint.POINT_LENGTH * pointCount);
            byte[] pointData = new byte[pointDataLength];            
            for (int i = 0; i < pointCount; i++)
            {
                allPoints[i].ToByteArray().CopyTo(pointData, (PMPPoint.POINT_LENGTH * i));
            }

            // Example: 2 objects, 1 route, 3 points give object data at 0x80, routes at 0x130,
            // points at 0x130 + ROUTE_LENGTH, and a file size of that offset plus 3 ×
            // POINT_LENGTH.
            int objectDataOffset = HEADER_LENGTH;
            int routeDataOffset = (objectDataOffset + objectDataLength);
            int pointDataOffset = (routeDataOffset + routeDataLength);

            int fileSize = pointDataOffset + pointDataLength;
            byte[] buffer = new byte[fileSize];

            // The reader's layout is kept: counts at 0x10 to 0x14 and section offsets at 0x40,
            // 0x44 and 0x48.
            fileMagic.CopyTo(buffer, 0x00);
            // In the default unchecked context, counts above 65535 are truncated to 16 bits by
            // these casts while the sections still hold every record.
            ParameterConverter.GetBytes((ushort)objectCount).CopyTo(buffer, 0x10);
            ParameterConverter.GetBytes((ushort)routeCount).CopyTo(buffer, 0x12);
            ParameterConverter.GetBytes((ushort)pointCount).CopyTo(buffer, 0x14);

            ParameterConverter.GetBytes(objectDataOffset).CopyTo(buffer, 0x40);
            ParameterConverter.GetBytes(routeDataOffset).CopyTo(buffer, 0x44);
            ParameterConverter.GetBytes(pointDataOffset).CopyTo(buffer, 0x48);

            // Copied last, after the header fields, into the regions the offsets describe.
            objectData.CopyTo(buffer, objectDataOffset);
            routeData.CopyTo(buffer, routeDataOffset);
            pointData.CopyTo(buffer, pointDataOffset);

            return buffer;
        }
    }
    /// <summary>
    /// One 0x58-byte object record. Group and object IDs are at 0x00 and 0x02, four opaque bytes at
    /// 0x04, position at 0x08, scale at 0x14, three matrix vectors at 0x20, 0x2C and 0x38, a uint
    /// mapped to UnknownEnum at 0x44, and 16 trailing bytes at 0x48. The attributes control how
    /// PropertyGrid groups and labels each property.
    /// </summary>
    public class PMPObject
    {
        public const int OBJECT_LENGTH = 0x58;

        [
            Category("Type"),
            DisplayName("Group ID"),
            Description("The group identifier.")
        ]
        public ushort groupID { get; set; }
        [
            Category("Type"),
            DisplayName("Object ID"),
            Description("The object identifier.")
        ]
        public ushort objectID { get; set; }

        [
            Category("Model"),
            DisplayName("Position"),
            Description("The object's position.")
        ]
        public Vector position { get; set; }
        [
            Category("Model"),
            DisplayName("Scale"),
            Description("Defines how much the object is scaled on each axis.")
        ]
        public Vector scale { get; set; }
        [
            Category("Model"),
            DisplayName("Matrix"),
            Description("Defines a linear transformation to be applied on the object.")
        ]
        public Matrix matrix { get; set; }

        /// <summary>
        /// On write these bytes are copied at 0x48, so anything longer than 16 bytes makes
        /// Array.CopyTo throw, and anything shorter leaves the rest zero.
        /// </summary>
        [
            Category("Type"),
            DisplayName("Additional Parameters"),
            Description("The additional parameters' use depends on the object's type.")
        ]
        [Editor(typeof(ByteSegmentEditor), typeof(UITypeEditor))]
        public byte[] extraParam { get; set; }

        [
            DisplayName("Unknown Property #1"),
            Description("The use of this parameter is unknown.")
        ]
        public UnknownEnum UnknownBin
        {
            get
            {
                return unknownBin;
            }
            set
            {
                unknownBin = value;
            }
        }
        /// <summary>
        /// Written back at 0x04; more than four bytes would make the copy throw.
        /// </summary>
        [
            DisplayName("Unknown Property #2"),
            Description("The use of this parameter is unknown.")
        ]
        [Editor(typeof(ByteSegmentEditor), typeof(UITypeEditor))]
        public byte[] UnknownProp { get; set; }

        /// <summary>
        /// Starts at Default, so objects made with the ID constructor serialize 0xFF bytes at 0x44.
        /// </summary>
        private UnknownEnum unknownBin = UnknownEnum.Default;

        /// <summary>
        /// Throws PMPFormatException for a wrong length or an unrecognized value at 0x44.
        /// </summary>
        public PMPObject(byte[] buffer)
        {
            if (buffer.Length != OBJECT_LENGTH)
            {
                throw new PMPFormatException("The buffer size is invalid.");
            }

            UnknownProp = buffer.Skip(4).Take(4).ToArray();

            // Only three values are accepted: 0 gives Bicycle, 1 gives Test and 0xFFFFFFFF gives
            // Default. Anything else rejects the whole record, which also fails the enclosing file
            // load.
            uint unknownBytes = ParameterConverter.GetUInt(buffer, 0x44);
            switch (unknownBytes)
            {
                case 0x00000000:
                    {
                        unknownBin = UnknownEnum.Bicycle;
                        break;
                    }
                case 0x00000001:
                    {
                        unknownBin = UnknownEnum.Test;
                        break;
                    }
                case uint.MaxValue:
                    {
                        unknownBin = UnknownEnum.Default;
                        break;
                    }
                default:
                    {
                        throw new PMPFormatException("The parameters are invalid.");
                    }
            }

            groupID = ParameterConverter.GetUShort(buffer, 0x00);
            objectID = ParameterConverter.GetUShort(buffer, 0x02);

            position = new Vector(new float[]
            {
                ParameterConverter.GetFloat(buffer, 0x08),
                ParameterConverter.GetFloat(buffer, 0x0C),
                ParameterConverter.GetFloat(buffer, 0x10)
            });

            scale = new Vector(new float[]
            {
                ParameterConverter.GetFloat(buffer, 0x14),
                ParameterConverter.GetFloat(buffer, 0x18),
                ParameterConverter.GetFloat(buffer, 0x1C)
            });

            // These are the three 12-byte triples that ToByteArray later writes from XColumn,
            // YColumn and ZColumn.
            float[,] vectors = new float[,]
            {
                {
                    ParameterConverter.GetFloat(buffer, 0x20),
                    ParameterConverter.GetFloat(buffer, 0x24),
                    ParameterConverter.GetFloat(buffer, 0x28)
                },
                {
                    ParameterConverter.GetFloat(buffer, 0x2C),
                    ParameterConverter.GetFloat(buffer, 0x30),
                    ParameterConverter.GetFloat(buffer, 0x34)
                },
                {
                    ParameterConverter.GetFloat(buffer, 0x38),
                    ParameterConverter.GetFloat(buffer, 0x3C),
                    ParameterConverter.GetFloat(buffer, 0x40)
                }
            };
            matrix = new Matrix(vectors);

            // Takes everything from 0x48 to the end of the 0x58-byte record, which is 16 bytes.
            extraParam = buffer.Skip(0x48).ToArray();
        }
        /// <summary>
        /// Builds a neutral object: origin position, unit scale, identity matrix, zeroed 4-byte and
        /// 16-byte arrays, and unknownBin left at Default.
        /// </summary>
        public PMPObject(ushort _objectID, ushort _groupID)
        {
            UnknownProp = new byte[4];
            objectID = _objectID;
            groupID = _groupID;
            position = new Vector(new float[] { 0f, 0f, 0f });
            scale = new Vector(new float[] { 1f, 1f, 1f });
            float[,] vectors = new float[,]
            {
                {1f, 0f, 0f},
                {0f, 1f, 0f},
                {0f, 0f, 1f}
            };
            matrix = new Matrix(vectors);
            extraParam = new byte[16];
        }
        /// <summary>
        /// Example: objectID 0x1A gives "0x001A".
        /// </summary>
        public override string ToString()
        {
            return "0x" + objectID.ToString("X4");
        }
        /// <summary>
        /// Produces exactly 0x58 bytes, using the same offsets as the parsing constructor.
        /// </summary>
        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[OBJECT_LENGTH];

            ParameterConverter.GetBytes(groupID).CopyTo(buffer, 0x00);
            ParameterConverter.GetBytes(objectID).CopyTo(buffer, 0x02);
            UnknownProp.CopyTo(buffer, 4);
            position.ToByteArray().CopyTo(buffer, 0x08);
            scale.ToByteArray().CopyTo(buffer, 0x14);
            matrix.XColumn.ToByteArray().CopyTo(buffer, 0x20);
            matrix.YColumn.ToByteArray().CopyTo(buffer, 0x2C);
            matrix.ZColumn.ToByteArray().CopyTo(buffer, 0x38);

            // Pre-zeroed, so an enum value not named in the switch writes four zero bytes.
            byte[] unknownBytes = new byte[4];

            switch (unknownBin)
            {
                case UnknownEnum.Default:
                    {
                        unknownBytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                        break;
                    }
                case UnknownEnum.Bicycle:
                    {
                        unknownBytes = new byte[4];
                        break;
                    }
                case UnknownEnum.Test:
                    {
                        // Written byte by byte, not through ParameterConverter, so these four
                        // bytes appear in the file exactly in this order.
                        unknownBytes = new byte[] { 0x00, 0x00, 0x00, 0x01 };
                        break;
                    }
            }

            unknownBytes.CopyTo(buffer, 0x44);

            extraParam.CopyTo(buffer, 0x48);

            return buffer;
        }
        /// <summary>
        /// Starts from the ID constructor so the clone gets its own fresh arrays. Bytes are copied
        /// into them, leaving no array shared with this object. A source array longer than those
        /// fresh 16 or 4 bytes makes CopyTo throw.
        /// </summary>
        public PMPObject Clone()
        {
            PMPObject obj = new PMPObject(objectID, groupID);
            extraParam.CopyTo(obj.extraParam, 0);
            this.UnknownProp.CopyTo(obj.UnknownProp, 0);
            obj.matrix = matrix.Clone();
            obj.position = position.Clone();
            obj.scale = scale.Clone();
            obj.UnknownBin = UnknownBin;
            return obj;
        }
    }
    /// <summary>
    /// Raised for every length, magic, offset and value check failure in this file.
    /// </summary>
    class PMPFormatException : Exception
    {
        public PMPFormatException(string _Message) : base(_Message)
        {

        }
    }
}
