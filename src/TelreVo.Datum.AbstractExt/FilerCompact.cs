/*
 * Saves and loads a katum tree as one BinaryFormatter-serialized list of katumCompact records.
 * Compact gives the root index 0 and numbers every katum from Ordered(root) after it. Each record
 * keeps that katum's value and the indexes of its A list. Decompact rebuilds the tree in two
 * passes: it first creates every katum from its first index and value, then adds the remaining
 * links once every target exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TelreVo.Datum.Abstract;



namespace TelreVo.Datum.AbstractExt
{
    public class FilerCompact
    {
        public static void Save(katum root, string fileName)
        {
            // A null root or empty file name returns without creating a file.
            if (root == null || string.IsNullOrEmpty(fileName)) return;
            using (Stream stream = File.Create(fileName))
            {
                new BinaryFormatter().Serialize(stream, Compact(root));
            }
        }
   
        public static katum Load(IAtum atum, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;
            Console.WriteLine("Start Loading . . .");

            using (Stream stream = File.OpenRead(fileName))
            {
                // The cast requires the stream to hold a List<katumCompact> as written by Save.
                return Decompact((List<katumCompact>) new BinaryFormatter { Binder = new Filer.ModelBinder() }.Deserialize(stream), atum);
            }
        }

        private static List<katumCompact> Compact(katum root)
        {
            int i = 0;
            // Index 0 is the root, whose record keeps a null Aid; Decompact depends on this by
            // skipping entry 0. Add throws if Ordered yields the root or any katum twice.
            Dictionary<katum, int> dict = new Dictionary<katum, int> {{root, i++}};
            foreach (katum n in Ordered(root))
            {
                dict.Add(n, i++);
            }
            // Records are read back by position, so a record's place in this list must equal the
            // index its katum got in dict.
            return dict.Keys.Select((k) => new katumCompact(k == root ? null : k.A.Select(a => dict[a]).ToList(), k.O)).ToList();
        }

        /// <summary>
        /// The katums under root, each after its a0, so that a load can create them in this order.
        /// </summary>
        internal static IEnumerable<katum> Ordered(katum root)
        {
            // Depth counts a0 steps until null, so a katum always has a depth one greater than its
            // a0 and sorts after it. For example, a child at depth 2 follows its depth-1 a0.
            // OrderBy is stable, so equal depths keep Ix order.
            return root.Ix.OrderBy(k => { int depth = 0; for (var a = k.a0; a != null; a = a.a0) depth++; return depth; });
        }

        private static katum Decompact(List<katumCompact> list, IAtum atum)
        {
            Console.WriteLine("Decompact: starting Phase I ");
            List<katum> lista = new List<katum>();
            // The root record's value text becomes the name passed to datum.setup.
            lista.Add(datum.setup(atum, list[0].O.ToString()));
            foreach (var kcompact in list.Skip(1))
            {
                // Aid[0] must be a smaller index than this record, because lista only holds katums
                // already created.
                lista.Add(lista[kcompact.Aid[0]] | kcompact.O);
            }
            Console.WriteLine("Decompact: starting Phase II ");
            int j = 1;
            foreach (var kcompact in list.Skip(1))
            {
                for (int i = 1; i < kcompact.Aid.Count; i++)
                {
                    // Links after the first are added only now, because they may point to records
                    // created later; j is the lista index matching kcompact.
                    lista[j].@is(lista[kcompact.Aid[i]], false);
                }
                j++;
            }
            Console.WriteLine("Decompact: Done ");

            return lista[0];
        }
    }
}
