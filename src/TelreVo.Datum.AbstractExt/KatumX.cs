/*
 * Extension methods that find katums beneath a given katum. They search by a separator-joined path
 * of instance texts, by a chain of instance indexes, or by a condition on instances.
 * findStringInstance is the step that findByPath repeats. The whereInstanceIs overloads all reduce
 * to the predicate form, and the two that overloads filter instance lists directly.
 */
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.AbstractExt
{
    public static class KatumX
    {
        public static katum findByPath(this katum k, string path, char separator = '\\')
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] a = path.Split(separator);
            if (a.Length < 1) return null;
            katum k0;
            bool skip = false;
            // A leading separator makes the first segment empty. The walk then starts at
            // datum.thing instead of k, and that empty segment is skipped. For example, "\a\b"
            // splits to "", "a", "b" and finds a then b under datum.thing.
            if (string.IsNullOrEmpty(a[0]))
            {
                k0 = datum.thing;
                skip = true;
            }
            else
            {
                k0 = k;
            }

            for (int i = 0; i < a.Length; i++)
            {
                string n = a[i];
                if (i == 0 & skip) continue;
                katum k1 = k0.findStringInstance(n);
                if (k1 == null) return null;
                // The last segment returns its match directly; a trailing separator leaves an
                // empty last segment, which is then searched for as is.
                if (i == a.Length - 1) return k1;
                k0 = k1;
            }
            return null;
        }

        public static katum findByInstanceIndex(this katum k, IEnumerable<int> instanceIndexes)
        {
            if (instanceIndexes == null) return null;
            katum k0 = k;
            foreach (var ii in instanceIndexes)
            {
                k0 = k0.at(ii);
                if (k0 == null) return null;
            }
            // Each index steps one level down through at. If no step is taken, as with an empty
            // sequence, k0 is still k and null is returned.
            return !(k0 == k) ? k0 : null;
        }


        public static katum findStringInstance(this katum k, string s)
        {
            if (k.I == null) return null;
            katum ksi = k.findI(s);
            if (ksi != null) return ksi;
            // When findI finds nothing, instances that are not strings are compared by their
            // asString text, so a numeric instance can be found by its written form.
            return k.I.Where(n => n.OTypeCode != System.TypeCode.String).FirstOrDefault(n => n.asString == s);
        }

        public static IEnumerable<katum> whereInstanceIs(this katum k, katum a)
        {
            return k.whereInstanceIs(i=>i.Is(a));
        }
        public static IEnumerable<katum> whereInstanceIs(this katum k, params  katum[] dA)
        {
            // With no katums in dA, All is true for every instance, so every instance passes.
            return k.whereInstanceIs(i => dA.All(i.Is));
        }

        public static IEnumerable<katum> whereInstanceIs(this katum k, IEnumerable<katum> dA)
        {
            return k.whereInstanceIs(i => dA.All(i.Is));
        }

        public static IEnumerable<katum> whereInstanceIs(this katum k, System.Predicate<katum> expr)
        {
            if (k.I == null) return null;
            return k.I0x.Where(i => expr(i));
            
        }

        public static IEnumerable<katum> that(this katum k, katum av)
        {
            // Filters the instances of av, not of k, keeping those that Isa k.
            return av.I.Where(i => i.Isa(k));
        }
        public static IEnumerable<katum> that(this katum k, System.Func<katum,bool> condition)
        {
            return k.I.Where(condition);
        }


    }
}
