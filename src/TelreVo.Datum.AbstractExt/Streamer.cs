/*
 * Writes a katum tree to a binary file and reads it back under a given root. The file starts with
 * a header of count, a reserved int, the root type code and the root name. Next comes one record
 * per non-root katum in FilerCompact.Ordered order: the index of its a0 followed by a typed value.
 * A delimiter string follows, then each katum's remaining links as index lists. Load reads the
 * same sections in the same order and uses array indexes to connect katums, so a katum's a0 must
 * appear before it in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TelreVo.Datum.Abstract;



namespace TelreVo.Datum.AbstractExt
{
    public class Streamer
    {
        /// <summary>
        /// TypeCode values stay far below 100, so tags above XType_base mark the extended kinds
        /// that WriteObject handles itself.
        /// </summary>
        private const short XType_base = 100;
        private const short XType_ByteArray = 101;
        private const short XType_function = 102;
        private const short XType_time = 103;

        public static void Save(katum root, string fileName)
        {
            if (root == null || string.IsNullOrEmpty(fileName)) return;

            // FileMode.Create replaces an existing file; disposing the writer closes the file
            // stream as well.
            using (BinaryWriter writer = new BinaryWriter(File.Open(fileName, FileMode.Create)))
            {
                Save(root,writer);
            }
            
        }
   

        public static katum<string> Load(katum<string> root,string newName, string fileName)
        {
            Console.WriteLine("Start Loading . . .");
            // An empty or missing file name returns null without opening anything.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;

            
            // Disposing the reader closes the file opened here.
            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
               return Load( root, newName, reader);
            }
        }



        private static  void Save(katum root, BinaryWriter writer)
        {
            int i = 0;
            // The root is index 0 and the ordered katums get 1 and up, matching the positions Load
            // fills in its array.
            Dictionary<katum, int> dict = new Dictionary<katum, int> {{root, i++}};
            var arr = FilerCompact.Ordered(root).ToArray();
            foreach (katum n in arr)
            {
                dict.Add(n, i++);
            }



            // The count includes the root, so a root with three katums under it writes 4.
            writer.Write(arr.Length +1); // actual number of katum objs
            writer.Write(0);//dimention holder NOT USED YET
            writer.Write((short)root.OTypeCode);//root type
            // Load reads this name but can replace it with its newName argument.
            writer.Write(root.asString);        //root name

            foreach (var katum in arr)//save object type
            {
                // dict holds every katum from Ordered plus the root; because of the depth
                // ordering, each a0 index is smaller than the index of the katum written.
                writer.Write(dict[katum.a0]);//index of a0
                WriteObject(katum,writer);//x meaningful index, type, object contents
            }

            // A fixed string separates value records from link records; Load reads it and discards
            // it.
            writer.Write("JaneRoe");//page delimiter

            foreach (katum katum in arr)
            {
               
                // Skip(1) drops the first link, which Load does not need again; only the remaining
                // links are written.
                int[] indx = katum.A.Select(a => dict[a]).Skip(1).ToArray();
                
                // The link count is written as Int16, matching Load's ReadInt16, so each katum
                // records up to 32767 links.
                writer.Write((Int16)indx.Length);//beginning of connected indices

                foreach (var i1 in indx)
                {
                    // Each link is written as the dict index of its target.
                    writer.Write(i1);//index of connected
                }
            }

             
        }

        static void WriteObject(katum k, BinaryWriter writer)
        {
            // Object-typed values are tagged by their runtime type: byte arrays, function and time
            // get extended tags, and any other object is written as a String-tagged text.
            if (k.OTypeCode == TypeCode.Object)
            {
                if (k.O.GetType() == typeof(byte[]))
                {
                    // The XType constants are short, so this writes the two bytes ReadObject reads
                    // with ReadInt16.
                    writer.Write(XType_ByteArray);

                    int x = ((byte[])k.O).Length;
                    writer.Write(x);
                    // The length comes first so ReadObject knows how many bytes to read back.
                    writer.Write((byte[])k.O ,0,x);
                }
                else
                if (k.O is function)
                {
                    writer.Write(XType_function);

                    // Only a placeholder text is written, so ReadObject recreates a function katum
                    // as a string.
                    writer.Write("time not implemented");
                }
                else
                if (k.O is time)
                {
                    writer.Write(XType_time);

                    writer.Write("time not implemented yet");
                }
                else
                {
                    // Unhandled object kinds get the String tag with fixed text, so they load back
                    // as that string.
                    writer.Write((Int16)TypeCode.String);
                    writer.Write("streaming of type not implemented");
                }
            }
            else
            {

                // The tag is written before the value for every primitive TypeCode so ReadObject
                // can pick the matching read.
                writer.Write((Int16)k.OTypeCode);
                switch (k.OTypeCode)
                {
                    case TypeCode.Boolean:
                        writer.Write(k.asBool);
                        break;
                    case TypeCode.Byte:
                        writer.Write(k.asByte);
                        break;
                    case TypeCode.Char:
                        writer.Write(k.asChar);
                        break;
                    case TypeCode.DBNull:
                        // DBNull and Empty are written as one byte from asByte and read back as a
                        // byte.
                        writer.Write(k.asByte);
                        break;
                    case TypeCode.DateTime:
                        // ToBinary keeps DateTime.Kind, which FromBinary restores on load.
                        writer.Write(k.asDateTime.ToBinary());
                        break;
                    case TypeCode.Decimal:
                        writer.Write(k.asDecimal);
                        break;
                    case TypeCode.Double:
                        writer.Write(k.asDouble);
                        break;
                    case TypeCode.Empty:
                        writer.Write(k.asByte);
                        break;
                    case TypeCode.Int16:
                        writer.Write(k.asShort);
                        break;
                    case TypeCode.Int32:
                        writer.Write(k.asInt);
                        break;
                    case TypeCode.Int64:
                        writer.Write(k.asLong);
                        break;
                    case TypeCode.SByte:
                        writer.Write(k.asSbyte);
                        break;
                    case TypeCode.Single:
                        writer.Write(k.asFloat);
                        break;
                    case TypeCode.String:
                        writer.Write(k.asString);
                        break;
                    case TypeCode.UInt16:
                        writer.Write(k.asUshort);
                        break;
                    case TypeCode.UInt32:
                        writer.Write(k.asUint);
                        break;
                    case TypeCode.UInt64:
                        writer.Write(k.asUlong);
                        break;
                    default:
                        // This text has no separate tag and follows the type code already written.
                        writer.Write("Unstreamable type!");
                        break;
                }
            }
        }

        private static katum<string> Load(katum<string> root, string newName, BinaryReader reader)
        {
            int len = reader.ReadInt32() ; //actual number of katum objs
            reader.ReadInt32();//dimention holder NOT USED YET
            reader.ReadInt16();//root type
            string name = reader.ReadString();       //root name
            // Passing an empty string keeps the saved name; any other value replaces it.
            if (newName != "") name = newName;

            katum[] array = new katum[len];            
            // The loaded tree is attached to the caller's root through get under the chosen name
            // instead of the saved root.
            array[0] = root.get(name);

            //read objects and xtypes
            for (int i = 1; i < len; i++)
            {
                int index_a0 = reader.ReadInt32();
                // index_a0 must be below i, which holds for files from Save because of the depth
                // order.
                katum a0 = array[index_a0];
                katum obj = ReadObject(reader, a0);
                array[i] = obj;
            }

            // Reading this string moves the reader past the delimiter to the link section.
            string stopper = reader.ReadString();   //xtypes processed, do not continue!

            //attach relations to array
            for (int k = 1; k < len; k++)
            {
                Int16 connectedcount = reader.ReadInt16();
                for (int j = 0; j < connectedcount; j++)
                {
                    int index_con = reader.ReadInt32();
                    // k runs from 1, matching the non-root order of link records in Save.
                    array[k].@is(array[index_con], false);    
                }
            }

            // The cast requires array[0], built by root.get with a string name, to be a
            // katum<string>.
            return (katum<string>)array[0];
        }

        private static katum ReadObject(BinaryReader reader, katum a0)
        {
            katum obj;
            Int16 tcode = reader.ReadInt16();
            // Tags above 100 are extended kinds; anything else is read as a TypeCode.
            if (tcode > XType_base) //XType_base=100
            {
                switch (tcode)
                {
                    case XType_ByteArray:
                        int arrayLen = reader.ReadInt32();
                        // The byte count read first fixes how many bytes ReadBytes takes.
                        obj = a0.get(reader.ReadBytes(arrayLen));
                        break;
                    case XType_function:
                        obj = a0.get(reader.ReadString());
                        break;
                    case XType_time:
                        obj = a0.get(reader.ReadString());
                        break;
                    default:
                        // An unknown extended tag reads nothing more, so any value bytes for it
                        // stay in the stream.
                        obj = a0.get("Unsteamable XType type!!!");
                        break;
                }
                    
            }
            else // !> XType_base, so its a TypeCode here
                
                switch ((TypeCode)tcode)
            {
                case TypeCode.Boolean:
                    obj = a0.get(reader.ReadBoolean());
                    break;
                case TypeCode.Byte:
                    obj = a0.get(reader.ReadByte());
                    break;
                case TypeCode.Char:
                    obj = a0.get(reader.ReadChar());
                    break;
                case TypeCode.DBNull:
                    obj = a0.get(reader.ReadByte());
                    break;
                case TypeCode.DateTime:
                    obj = a0.get(DateTime.FromBinary(reader.ReadInt64()));
                    break;
                case TypeCode.Decimal:
                    obj = a0.get(reader.ReadDecimal());
                    break;
                case TypeCode.Double:
                    obj = a0.get(reader.ReadDouble());
                    break;
                case TypeCode.Empty:
                    obj = a0.get(reader.ReadByte());
                    break;
                case TypeCode.Int16:
                    obj = a0.get(reader.ReadInt16());
                    break;
                case TypeCode.Int32:
                    obj = a0.get(reader.ReadInt32());
                    break;
                case TypeCode.Int64:
                    obj = a0.get(reader.ReadInt64());
                    break;
                case TypeCode.SByte:
                    obj = a0.get(reader.ReadSByte());
                    break;
                case TypeCode.Single:
                    obj = a0.get(reader.ReadSingle());
                    break;
                case TypeCode.String:
                    obj = a0.get(reader.ReadString());
                    break;
                case TypeCode.UInt16:
                    obj =  a0.get(reader.ReadUInt16()) ;
                    break;
                case TypeCode.UInt32:
                    obj = a0.get(reader.ReadUInt32());
                    break;
                case TypeCode.UInt64:
                    obj = a0.get(reader.ReadUInt64());
                    break;
                default:
                    // An unknown TypeCode reads no value bytes and creates a katum with fixed
                    // text.
                    obj = a0.get("Unstreamable object type!!!");
                    break;
            }
            return obj;
        }





        private static List<katumCompactString> Compact(katum root)
        {
            int i = 0;
            Dictionary<katum, int> dict = new Dictionary<katum, int> {{root, i++}};
            foreach (katum n in root.Ix)
            {
                dict.Add(n, i++);
            }
            return dict.Keys.Select((k) => new katumCompactString(
                                            k == root ? null : k.A.Select(a => dict[a]).ToList(), k.O.ToString())).ToList();
        }

        private static katum Decompact(List<katumCompactString> list, IAtum atum)
        {
            Console.WriteLine("Decompact: starting Phase I ");
            List<katum> lista = new List<katum>();
            lista.Add(datum.setup(atum, list[0].O.ToString()));
            foreach (var kcompact in list.Skip(1))
            {
                lista.Add(lista[kcompact.Aid[0]] | kcompact.O);
            }
            Console.WriteLine("Decompact: starting Phase II ");
            int j = 1;
            foreach (var kcompact in list.Skip(1))
            {
                for (int i = 1; i < kcompact.Aid.Count; i++)
                {
                    lista[j].@is(lista[kcompact.Aid[i]], false);
                }
                j++;
            }
            Console.WriteLine("Decompact: Done ");
            return lista[0];
        }
    }
}
