/*
 * Saves and loads a katum tree the same way FilerCompact does, with one difference: each value is
 * stored as its ToString text in katumCompactString records. Numbering comes from
 * FilerCompact.Ordered, so indexes follow the same depth order. As a result, a load recreates
 * every value as a string whatever its saved type, for example an int 5 comes back as "5".
 * Decompact builds katums from first links in one pass and adds the remaining links in a second
 * pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TelreVo.Datum.Abstract;



namespace TelreVo.Datum.AbstractExt
{
    public class FilerCompactString
    {
        public static void Save(katum root, string fileName)
        {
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
                // The stream must hold a List<katumCompactString>; a file from FilerCompact fails
                // this cast.
                return Decompact((List<katumCompactString>) new BinaryFormatter { Binder = new Filer.ModelBinder() }.Deserialize(stream), atum);
            }
        }

        private static List<katumCompactString> Compact(katum root)
        {
            int i = 0;
            Dictionary<katum, int> dict = new Dictionary<katum, int> {{root, i++}};
            foreach (katum n in FilerCompact.Ordered(root))
            {
                dict.Add(n, i++);
            }
            // k.O.ToString() is taken for every katum, so a katum with a null O throws here.
            return dict.Keys.Select((k) => new katumCompactString(k == root ? null : k.A.Select(a => dict[a]).ToList(), k.O.ToString())).ToList();
        }

        private static katum Decompact(List<katumCompactString> list, IAtum atum)
        {
            Console.WriteLine("Decompact: starting Phase I ");
            List<katum> lista = new List<katum>();
            // The root record has a null Aid, so only its text is used, to name the new root.
            lista.Add(datum.setup(atum, list[0].O.ToString()));
            foreach (var kcompact in list.Skip(1))
            {
                // The parent Aid[0] must already be in lista, which the depth order of Ordered
                // gives on save.
                lista.Add(lista[kcompact.Aid[0]] | kcompact.O);
            }
            Console.WriteLine("Decompact: starting Phase II ");
            int j = 1;
            foreach (var kcompact in list.Skip(1))
            {
                for (int i = 1; i < kcompact.Aid.Count; i++)
                {
                    // The second pass starts at lista index 1 because entry 0, the root, has no
                    // links to restore.
                    lista[j].@is(lista[kcompact.Aid[i]], false);
                }
                j++;
            }
            Console.WriteLine("Decompact: Done ");

            return lista[0];
        }
    }
}
