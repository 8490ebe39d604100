using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Timers;

namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// Instance state holds the progress bookkeeping shared by Save, LoadInsert and LoadPass, so
    /// one Filer should run one save or load at a time.
    /// </summary>
    public class Filer
    {
        /// <summary>
        /// Fires every 1000 ms on a thread-pool thread and reports the counters that the saving or
        /// loading thread is updating.
        /// </summary>
        private Timer _progressTimer = new Timer(1000);
        /// <summary>
        /// Items handled since the last percent callback; reset to zero each time that callback
        /// fires.
        /// </summary>
        private int _items;
        private Action<int, int> _progressOneSecond;
        /// <summary>
        /// Stored by LoadInsert so LoadPass, which has no callback parameter, can report percent
        /// progress.
        /// </summary>
        private Action<int> _progressOnePercent;
        /// <summary>
        /// Record count of the file being written or read; the first value passed to the one-second
        /// callback.
        /// </summary>
        private int _countAll;
        /// <summary>
        /// Records handled so far in the current save or pass; the second value passed to the
        /// one-second callback.
        /// </summary>
        private int _totalItems;

        /// <summary>
        /// Tags for values with no basic TypeCode; every value is above Base, and every TypeCode
        /// value is far below it, so readers treat any tag greater than 100 as an XType.
        /// </summary>
        enum XType
        {
            /// <summary>
            /// Only a threshold for that test, never written as a tag itself.
            /// </summary>
            Base              = 100,
            ByteArray         = 101,
            function          = 102,
            IFunction         = 103,
            time              = 104,
            ISerializable     = 105,
        }

        /// <summary>
        /// Binds only the types of the core library and of the TelreVo.Datum assemblies, so a file
        /// cannot make the formatter build any other type.
        /// </summary>
        public class ModelBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing true makes a type that cannot be resolved throw here, before the allow
                // check runs.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                    throw new SerializationException("Type not allowed in a datum file: " + type);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays, pointers and by-ref types are judged by their element type, so int[]
                // passes because int does.
                if (type.HasElementType) return IsAllowed(type.GetElementType());
                // The assembly test needs a dot after TelreVo.Datum, and every generic argument
                // must pass too: List<int> is allowed, but a List of a type from any other
                // assembly is refused.
                return (type.Assembly == typeof(object).Assembly || type.Assembly.GetName().Name.StartsWith("TelreVo.Datum."))
                    && type.GetGenericArguments().All(IsAllowed);
            }
        }

        internal Filer()
        {
            // The one-second callback is read when the timer fires, so Save and LoadInsert start
            // the timer only after storing a non-null callback.
            _progressTimer.Elapsed += (sender, e) => _progressOneSecond(_countAll, _totalItems);
        }

        internal bool Save(string fileName, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null)
        {
            if (string.IsNullOrEmpty(fileName)) return false;

            // FileMode.Create truncates an existing file.
            using (BinaryWriter writer = new BinaryWriter(File.Open(fileName, FileMode.Create)))
            {
                _countAll = datum.countAll;
                _totalItems = 0;
                _items = 0;
                // Percent step: with 250 datums it is 2, and because _items must reach 2 before
                // the callback fires, the callback runs on every third record; with fewer than 100
                // datums it is 0 and fires on every record.
                var progressThreshold = (_countAll / 100);
                int percent = 0;
                _progressOneSecond = progressOneSecond;
                if (progressOneSecond != null) _progressTimer.Start();

                // Record count header, which NumberOfDatums and LoadPass read first.
                writer.Write(datum.countAll);
                var binaryFormatter =  new BinaryFormatter();
                foreach (datum d in datum.all)
                {
                    // A datum with no a0 is written as -1; LoadPass maps that value to id 0.
                    writer.Write((d.a0 == null) ? -1 : d.a0.id);
                    writer.Write(d.id);
                    // The flag decides which layout the reader expects for the rest of this
                    // record.
                    writer.Write(d.Iskatum);
                    if (d.Iskatum)
                    {
                        WriteKatumObject((katum)d, writer, binaryFormatter);
                        WriteSet(writer, d.countI, d.I);
                    }
                    else
                    {
                        WriteSet(writer, d.countA, d.A);
                    }
                    // Every record ends with its Vd set, katum or not.
                    WriteSet(writer, d.countVd, d.Vd);

                    // The percent passed is a step counter starting at 0, one higher at each
                    // firing.
                    if (progressOnePercent != null && _items == progressThreshold)
                    {
                        progressOnePercent(percent);
                        _items = 0;
                        percent++;
                    }
                    else _items++;

                    _totalItems++;
                }
                if (progressOneSecond != null) _progressTimer.Stop();
            }
            return true;
        }

        /// <summary>
        /// Sets datum.atum before loading, makes the loaded root datum.thing, and reports whether a
        /// root came back.
        /// </summary>
        internal bool Load(string fileName, IAtum atum, bool runAutoStart = true, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null)
        {
            if (atum == null) return false;
            // Assigned before the check of the load result, so it stays set even when the file is
            // missing.
            datum.atum = atum;

            datum.thing = LoadInsert(fileName, null, "", runAutoStart, progressOneSecond, progressOnePercent);

            return (datum.thing != null);
        }

        /// <summary>
        /// Loads a Save file as a new subtree: with no host root the ids start at 0, otherwise they
        /// are offset by datum.lastid and the new root is attached under hostRoot. Returns null for
        /// an empty name or a missing file.
        /// </summary>
        internal katum<string> LoadInsert(string fileName, katum hostRoot, string newRootName, bool runAutoStart = true, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;
            int baseId;
            // Every id read from the file is added to baseId, so with lastid 40 the file's id 3
            // becomes datum 43.
            if (hostRoot == null) baseId = 0; else baseId = datum.lastid;
            _progressOneSecond = progressOneSecond;
            if (_progressOneSecond != null) _progressTimer.Start();
            _progressOnePercent = progressOnePercent;

            using (FileStream stream = File.Open(fileName, FileMode.Open))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // First pass builds every datum and takes newRootName; the file is reopened
                    // below because the second pass needs every id from the first to resolve.
                    LoadPass(reader, baseId, true, newRootName);
                }
            }

            using (FileStream stream = File.Open(fileName, FileMode.Open))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    LoadPass(reader, baseId, false);
                }
            }
            if (progressOneSecond != null) _progressTimer.Stop();
            // The new root is looked up at baseId and cast to katum<string>, the type LoadPass
            // gave the first record.
            var newroot = (katum<string>)datum.datum_(baseId);
            // Attaching happens only after both passes, so linking inside the file does not see
            // the host.
            if (hostRoot != null) newroot.seta0(hostRoot);
            if (runAutoStart) AutoStart(newroot);
            return newroot;
        }

        /// <summary>
        /// Dumps the root with a BinaryFormatter, by default datum.thing. The root is detached from
        /// its a0 while writing and attached again afterwards; if the formatter throws, the
        /// re-attach step is not reached.
        /// </summary>
        internal static bool Serialize (string datumFileName, katum root = null, IFormatter formatter = null) 
        {
            if (string.IsNullOrEmpty(datumFileName)) return false;

            if (root == null) root = datum.thing;
            katum parent = null;
            if (root.a0 != null)
            {
                parent = root.a0;
                root.isnot(root.a0);
            }
            if (formatter == null)
            {
                formatter = new BinaryFormatter();
            }

            using (Stream stream = File.Create(datumFileName))
                formatter.Serialize(stream, root);

            if (parent != null)
                root.@is(parent, true);

            return true;
        }

        /// <summary>
        /// The formatter counterpart of Load: same atum setup and result, but reads a Serialize
        /// file.
        /// </summary>
        internal static bool Deserialize   (string fileName, IAtum atum, bool runAutoStart = true, IFormatter formatter = null)
        {
            if (atum == null) return false;
            datum.atum = atum;

            datum.thing = DeserializeInsert(fileName, null, runAutoStart, formatter);

            return (datum.thing != null);
        }

        /// <summary>
        /// Reads a Serialize file, casting its root to katum&lt;string&gt;, attaches it under
        /// hostRoot when given and may run AutoStart. Returns null for an empty name or a missing
        /// file.
        /// </summary>
        internal static katum<string> DeserializeInsert(string                                                  fileName, 
                                                 katum                                                 hostRoot, 
                                                 bool                                                  runAutoStart = true,
                                                 IFormatter                                            formatter    = null)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;

            if (formatter == null)
            {
                // The default formatter goes through ModelBinder; a caller-supplied formatter is
                // used exactly as given.
                formatter = new BinaryFormatter { Binder = new ModelBinder() };
            }
            katum<string> newroot = null;
            using (Stream stream = File.OpenRead(fileName))
            {
                    newroot = (katum<string>)formatter.Deserialize(stream);
            }
            // Unlike LoadInsert, no ids are offset here; the graph comes back from the formatter
            // as one object tree.
            if (hostRoot != null) newroot.seta0(hostRoot);
            if (runAutoStart) AutoStart(newroot);
            return newroot;
        }

        /// <summary>
        /// Looks up a katum named AutoStart under root and, when one exists, calls its of method
        /// with root and null.
        /// </summary>
        private static void AutoStart(katum root)
        {
            katum starter = root.find<string>("AutoStart");
            if (starter != null) starter.of(root, null);
        }

        /// <summary>
        /// Reads only the header and the first record, returning the record count and the root
        /// name, or -1 with rootName "?" when the file is missing.
        /// </summary>
        public static int NumberOfDatums(string fileName, out string rootName)
        {
            rootName = "?";
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return -1;

            int count = 0;
            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
                count = reader.ReadInt32();
                reader.ReadInt32(); // a0
                reader.ReadInt32(); // id
                reader.ReadBoolean(); // Iskatum
                // The root's value tag; the string after it is the root name, so this requires the
                // first record to be a katum holding a string.
                reader.ReadInt16();
                rootName = reader.ReadString();
            }
            return count;
        }

        /// <summary>
        /// A set is its count followed by that many ids; the count is passed in separately and must
        /// match what the enumeration yields, or readers lose their place.
        /// </summary>
        private static void WriteSet(BinaryWriter writer, int count, IEnumerable<datum> set)
        {
            writer.Write(count);
            if (count > 0)
            {
                foreach (datum d in set)
                    writer.Write(d.id);
            }
        }

        private void LoadPass(BinaryReader reader, int baseId, bool first, string newRootName = "")
        {
            // Objects stored through BinaryFormatter are read back only through ModelBinder.
            BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new ModelBinder() };
            _countAll = reader.ReadInt32();
            int progressThreshold = (_countAll / 100);
            int percent = 0;
            _items = 0;
            _totalItems = 0;

            for (int i = 0; i < _countAll; i++)
            {
                // Parent id shifted by baseId; with baseId 0, a stored -1 gives -1 and is then
                // mapped to 0.
                int a0Id = baseId + reader.ReadInt32();
                if (a0Id == -1) a0Id = 0;
                int otherId = baseId + reader.ReadInt32();
                // Only the second pass looks up the datum built for this record; in the first pass
                // it does not exist yet.
                var other = (first ? null : datum.datum_(otherId));
                if (reader.ReadBoolean())
                {
                    // The first record of the first pass is the root: its tag and name are read
                    // here, and it is not counted toward progress because continue skips that
                    // code.
                    if (i == 0 && first)
                    {
                        reader.ReadInt16();
                        string fromFile = reader.ReadString(); // root name
                        string name = (!string.IsNullOrEmpty(newRootName)) ? newRootName : fromFile;
                        // newRootName, when given, replaces the name stored in the file.
                        datum.newkatum<string>((baseId == 0) ? null : (katum<string>)datum.datum_(baseId), name); // root datum
                        SkipSet(reader); // I
                        SkipSet(reader); // Vd
                        continue;
                    }
                    // The parent must already exist, so a katum's a0 has to appear earlier in the
                    // file than the katum.
                    if (first) NewKatumFromObject((katum)datum.datum_(a0Id), reader, binaryFormatter);
                    else SkipObject(reader, binaryFormatter);
                    if (first) SkipSet(reader);
                    else AddISet((katum)other, reader, baseId);
                }
                else
                {
                    // Also resolves ids immediately, so every member of the A set must come
                    // earlier in the file.
                    if (first) NewDatumFromASet(reader, baseId);
                    else SkipSet(reader);
                }
                // Vd links wait for the second pass, when both ends exist.
                if (first) SkipSet(reader);
                else AddVdSet(other, reader, baseId);

                if (_progressOnePercent != null && _items == progressThreshold)
                {
                    // Splits the bar between passes: the first pass covers 0 to 49 and the second
                    // 50 to 99, so step 37 in the second pass reports 50 + 18 = 68.
                    var dpercent = ((first) ? 0 : 50) + percent / 2;
                    _progressOnePercent(dpercent);
                    _items = 0;
                    percent++;
                }
                else _items++;

                _totalItems++;
            }
        }

        // non-katum objects (Object.GetType()) 
        private static void WriteKatumObject(katum d, BinaryWriter writer, BinaryFormatter binaryFormatter)
        {
            // Object means the value has no basic TypeCode and needs one of the XType layouts;
            // every other code goes to WriteBasicKatumObject.
            TypeCode o = d.OTypeCode;

            if (o == TypeCode.Object)
            {
                if (d.O is function)
                {
                    // Stores the method by assembly, class and method name, which MakeFunction
                    // later resolves again.
                    writer.Write((short)XType.function);
                    string an, cn, mn;
                    ExtractFunction(d.asFunction, out an, out cn, out mn);
                    writer.Write(an);
                    writer.Write(cn);
                    writer.Write(mn);
                    return;
                }
                if (d.O is IFunction)
                {
                    writer.Write((short)XType.IFunction);
                    string an, cn;
                    ExtractIFunction(d.asFunction, out an, out cn);
                    writer.Write(an);
                    writer.Write(cn);
                    return;
                }
                if (d.O is time)
                {
                    writer.Write((short)XType.time);
                    // ToBinary keeps the DateTimeKind, so FromBinary restores local, UTC or
                    // unspecified time.
                    writer.Write(d.asDateTime.ToBinary());    
                    return;
                }
                // An exact byte[] type check, written as a length followed by the raw bytes.
                if (d.O.GetType() == typeof(byte[]))
                {
                    writer.Write((short)XType.ByteArray);
                    var length = ((byte[])d.O).Length;
                    writer.Write(length);
                    writer.Write((byte[])d.O, 0, length);
                    return;
                }
                // The formatter writes straight into the underlying stream between the writer's
                // own fields.
                if (d.O.GetType().IsSerializable)
                {
                    writer.Write((short)XType.ISerializable);
                    binaryFormatter.Serialize(writer.BaseStream, d.O); 
                    return;
                }
                // Any other object is written as a String tag plus fixed text, so it reloads as a
                // string katum.
                writer.Write((short)TypeCode.String);
                writer.Write("streaming of type not implemented");
                return;
            }
        
            WriteBasicKatumObject(d, writer);
        }

        // katum data that is basic data type (TypeCode)
        private static void WriteBasicKatumObject(katum d, BinaryWriter writer)
        {
            // The tag is the raw TypeCode number, always at most 18 and so below XType.Base.
            var typeCode = d.OTypeCode;
            writer.Write((short)typeCode);

            switch (typeCode)
            {
                case TypeCode.Boolean:
                    writer.Write(d.asBool);
                    break;
                case TypeCode.Byte:
                    writer.Write(d.asByte);
                    break;
                case TypeCode.Char:
                    writer.Write(d.asChar);
                    break;
                // DBNull and Empty store one byte, the asByte value, and reload as byte katums.
                case TypeCode.DBNull:
                    writer.Write(d.asByte);
                    break;
                case TypeCode.DateTime:
                    writer.Write(d.asDateTime.ToBinary());
                    break;
                case TypeCode.Decimal:
                    writer.Write(d.asDecimal);
                    break;
                case TypeCode.Double:
                    writer.Write(d.asDouble);
                    break;
                case TypeCode.Empty:
                    writer.Write(d.asByte);
                    break;
                case TypeCode.Int16:
                    writer.Write(d.asShort);
                    break;
                case TypeCode.Int32:
                    writer.Write(d.asInt);
                    break;
                case TypeCode.Int64:
                    writer.Write(d.asLong);
                    break;
                case TypeCode.SByte:
                    writer.Write(d.asSbyte);
                    break;
                case TypeCode.Single:
                    writer.Write(d.asFloat);
                    break;
                case TypeCode.String:
                    writer.Write(d.asString);
                    break;
                case TypeCode.UInt16:
                    writer.Write(d.asUshort);
                    break;
                case TypeCode.UInt32:
                    writer.Write(d.asUint);
                    break;
                case TypeCode.UInt64:
                    writer.Write(d.asUlong);
                    break;
                // No tag-specific value is read back for this text; a reader's default branch
                // handles it only by tag.
                default:
                    writer.Write("Unstreamable type!"); 
                    break;
            }
        }

        /// <summary>
        /// Reads a tag and its value and creates a katum under a0 of the matching type; tags above
        /// XType.Base use the XType layouts, others go to NewKatumFromBasicObject.
        /// </summary>
        private static katum NewKatumFromObject(katum a0, BinaryReader reader, BinaryFormatter binaryFormatter)
        {
            katum result = null;
            short t = reader.ReadInt16();
            if (t > (int)XType.Base)
            {
                switch ((XType)t)
                {
                case XType.function:
                    // The three strings are read in order assembly, class and method, the same
                    // order WriteKatumObject wrote them.
                    result = datum.newkatum<function>(a0, MakeFunction(reader.ReadString(), reader.ReadString(), reader.ReadString()));
                    break;
                case XType.IFunction:
                    result = datum.newkatum<IFunction>(a0, MakeIFunction(reader.ReadString(), reader.ReadString()));
                    break;
                case XType.time:
                    result = datum.newkatum<time>(a0, new time(DateTime.FromBinary(reader.ReadInt64())));
                    break;
                case XType.ByteArray:
                    result = datum.newkatum<byte[]>(a0, reader.ReadBytes(reader.ReadInt32()));
                    break;
                case XType.ISerializable:
                    // Deserialized with the formatter from LoadPass, so ModelBinder decides which
                    // types may be created.
                    object obj = binaryFormatter.Deserialize(reader.BaseStream);
                    result = datum.newkatum<object>(a0, obj);
                    break;
                default:    
	                // Unknown XType tags produce a string katum and read no payload.
	                result = datum.newkatum<string>(a0, "Unsteamable XType type!!!");
	                break;
                }
                return result;
            }
            return NewKatumFromBasicObject (a0, reader, (TypeCode)t);
         }

        /// <summary>
        /// Uses the method's reflected type, so the class recorded is the one the method was looked
        /// up through.
        /// </summary>
        private static void ExtractFunction(function func, out string assemblyName, out string className, out string methodName)
        {
            MethodInfo methodInfo = func.Method;
            assemblyName = methodInfo.ReflectedType.Assembly.FullName;
            className    = methodInfo.ReflectedType.FullName;
            methodName   = methodInfo.Name;
        }

        /// <summary>
        /// Takes the function delegate from asFunction and records only the assembly and class of
        /// its method.
        /// </summary>
        private static void ExtractIFunction(function func, out string assemblyName, out string className)
        {
            MethodInfo methodInfo = func.Method;
            assemblyName = methodInfo.ReflectedType.Assembly.FullName;
            className    = methodInfo.ReflectedType.FullName;
        }

        /// <summary>
        /// Loads the assembly by its full name and finds the class, then the method with parameters
        /// (katum, katum, datum).
        /// </summary>
        private static function MakeFunction(string assemblyName, string className, string methodName)
        {
            Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
            Type type = assembly.GetType(className);
            // The delegate is created without a target object, so the found method is bound as a
            // static.
            return (function)(Delegate.CreateDelegate(typeof(function), type.GetMethod(methodName, new System.Type[] {typeof(katum), 
                                                                                                                      typeof(katum), 
                                                                                                                      typeof(datum) })));
        }

        /// <summary>
        /// Assembly.CreateInstance uses the public parameterless constructor and returns null when
        /// the class name is not found.
        /// </summary>
        private static IFunction MakeIFunction(string assemblyName, string className)
        {
            Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
            return (IFunction)assembly.CreateInstance(className);
        }

        /// <summary>
        /// Mirrors WriteBasicKatumObject case by case, reading the same number of bytes each type
        /// wrote.
        /// </summary>
        private static katum NewKatumFromBasicObject(katum a0, BinaryReader reader, TypeCode type)
        {
            katum result;
            switch (type)
            {
                case TypeCode.Boolean:
                    result = datum.newkatum<bool>(a0, reader.ReadBoolean());
                    break;
                case TypeCode.Byte:
                    result = datum.newkatum<byte>(a0, reader.ReadByte());
                    break;
                case TypeCode.Char:
                    result = datum.newkatum<char>(a0, reader.ReadChar());
                    break;
                // Read back as a byte katum, matching the single byte written for DBNull.
                case TypeCode.DBNull:
                    result = datum.newkatum<byte>(a0, reader.ReadByte());
                    break;
                case TypeCode.DateTime:
                    result = datum.newkatum<DateTime>(a0, DateTime.FromBinary(reader.ReadInt64()));
                    break;
                case TypeCode.Decimal:
                    result = datum.newkatum<decimal>(a0, reader.ReadDecimal());
                    break;
                case TypeCode.Double:
                    result = datum.newkatum<double>(a0, reader.ReadDouble());
                    break;
                case TypeCode.Empty:
                    result = datum.newkatum<byte>(a0, reader.ReadByte());
                    break;
                case TypeCode.Int16:
                    result = datum.newkatum<short>(a0, reader.ReadInt16());
                    break;
                case TypeCode.Int32:
                    result = datum.newkatum<int>(a0, reader.ReadInt32());
                    break;
                case TypeCode.Int64:
                    result = datum.newkatum<long>(a0, reader.ReadInt64());
                    break;
                case TypeCode.SByte:
                    result = datum.newkatum<sbyte>(a0, reader.ReadSByte());
                    break;
                case TypeCode.Single:
                    result = datum.newkatum<float>(a0, reader.ReadSingle());
                    break;
                case TypeCode.String:
                    result = datum.newkatum<string>(a0, reader.ReadString());
                    break;
                case TypeCode.UInt16:
                    result = datum.newkatum<ushort>(a0, reader.ReadUInt16());
                    break;
                case TypeCode.UInt32:
                    result = datum.newkatum<uint>(a0, reader.ReadUInt32());
                    break;
                case TypeCode.UInt64:
                    result = datum.newkatum<ulong>(a0, reader.ReadUInt64());
                    break;
                // Unknown codes produce a string katum without reading any payload.
                default:
                    result = datum.newkatum<string>(a0, "Unstreamable object type!!!");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Consumes one stored value without creating a katum, so the second pass stays aligned
        /// with the first.
        /// </summary>
        private static void SkipObject(BinaryReader reader, BinaryFormatter binaryFormatter)
        {
            short t = reader.ReadInt16();
            if (t > (int)XType.Base)
            {
                switch ((XType)t)
                {
                case XType.function:
                    reader.ReadString(); // an, 
                    reader.ReadString(); // cn
                    reader.ReadString(); // mn
                    return;
                case XType.IFunction:
                    reader.ReadString(); // an
                    reader.ReadString(); // cn
                    return;
                case XType.time:
                    reader.ReadInt64();
                    return;
                case XType.ByteArray:
                    int len = reader.ReadInt32();
                    reader.ReadBytes(len);
                    return;
                case XType.ISerializable:
                    // The object is still fully deserialized, because the stream layout gives no
                    // length with which to skip it.
                    binaryFormatter.Deserialize(reader.BaseStream); 
                    return;
                }
                // An unknown XType tag reads nothing more.
                return;
            }
            SkipBasicObject(reader, (TypeCode)t);
        }

        /// <summary>
        /// Byte counts here must equal those read in NewKatumFromBasicObject.
        /// </summary>
        private static void SkipBasicObject(BinaryReader reader, TypeCode type)
        {
            switch (type)
            {
                case TypeCode.Boolean:
                    reader.ReadBoolean(); 
                    break;
                case TypeCode.Byte:
                    reader.ReadByte();
                    break;
                case TypeCode.Char:
                    reader.ReadChar();
                    break;
                case TypeCode.DBNull:
                    reader.ReadByte();
                    break;
                case TypeCode.DateTime:
                    reader.ReadInt64();
                    break;
                case TypeCode.Decimal:
                    reader.ReadDecimal();
                    break;
                case TypeCode.Double:
                    reader.ReadDouble();
                    break;
                case TypeCode.Empty:
                    reader.ReadByte();
                    break;
                case TypeCode.Int16:
                    reader.ReadInt16();
                    break;
                case TypeCode.Int32:
                    reader.ReadInt32();
                    break;
                case TypeCode.Int64:
                    reader.ReadInt64();
                    break;
                case TypeCode.SByte:
                    reader.ReadSByte();
                    break;
                case TypeCode.Single:
                    reader.ReadSingle();
                    break;
                case TypeCode.String:
                    reader.ReadString();
                    break;
                case TypeCode.UInt16:
                    reader.ReadUInt16();
                    break;
                case TypeCode.UInt32:
                    reader.ReadUInt32();
                    break;
                case TypeCode.UInt64:
                    // Reading Int64 consumes the same eight bytes as UInt64; the value is
                    // discarded.
                    reader.ReadInt64();
                    break;
                default:
                    Console.WriteLine("Unstreamable object type!!!");
                    break;
            }
        }

        /// <summary>
        /// Reads the count and then discards that many ids.
        /// </summary>
        private static void SkipSet(BinaryReader reader)
        {
            for (int len = reader.ReadInt32(), i =0; i<len; i++)
                reader.ReadInt32();
        }
        /// <summary>
        /// Lazy: ids are read and shifted by baseId only as the caller enumerates, so each result
        /// must be fully consumed before the reader moves on.
        /// </summary>
        private static IEnumerable<datum> ReadSet(BinaryReader reader, int baseId)
        {
            for (int length = reader.ReadInt32(), i = 0; i < length; i++)
                yield return datum.datum_(reader.ReadInt32() + baseId);
        }
        private static void AddISet(katum parent, BinaryReader reader, int baseId)
        {
            foreach (katum item in ReadSet(reader, baseId))
            {
                if (item != parent)
                {
                    parent.IADD(item);
                    if (item.a0 != parent) item.AADD(parent);
                }
            }
        }
        /// <summary>
        /// Adds each stored Vd member to parent; the reverse C link is added only when parent is
        /// not a katum.
        /// </summary>
        private static void AddVdSet(datum parent, BinaryReader reader, int baseId)
        {
            foreach (datum item in ReadSet(reader, baseId))
            {
                parent.VADD(item);
                if (!parent.Iskatum) item.CADD(parent);
            }
        }

        /// <summary>
        /// Collects the stored A-set members, which must all be katums, and creates one plain datum
        /// from them.
        /// </summary>
        private static void NewDatumFromASet(BinaryReader reader, int baseId)
        {
            List<katum> result = new List<katum>();
            foreach (datum item in ReadSet(reader, baseId))
                result.Add((katum)item);
            
            datum.newdatum(result);  
        }

    }
}
