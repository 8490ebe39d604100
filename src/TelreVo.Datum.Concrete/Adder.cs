/*
 * Switches IASet, datum collection and IInstList fields between representations as their size
 * changes. The Add and Remove overloads take the field by ref, so the caller's field receives the
 * replacement object. Attribute sets move from null to one-, two- and three-element fixed lists,
 * then to AList, ASet and ASetDict, and shrink back again. Because the grow thresholds sit above
 * the shrink thresholds, a collection that became an ASet at nine members stays one until it falls
 * below five. The node helpers forward compaction and a0 change notices to whatever a node holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    // ReSharper disable once InconsistentNaming
    internal class Adder
    {
        /// <summary>
        /// Size thresholds. An AList with 8 members becomes an ASet when a ninth is added, and an
        /// ASet that already has 16 becomes an ASetDict. After a removal, a set turns back into an
        /// AList below set_min (5), and an ASetDict into an ASet below dict_min (12).
        /// </summary>
        private const int list_max = 7;
        private const int set_min = 5;
        private const int set_max = 15;
        private const int dict_min = 12;
        private const int ilist_max = 10;
        private const int idict_min = 8;

        /// <summary>
        /// A null field is created through Add, so the new a0 becomes the single element of an
        /// A1List.
        /// </summary>
        internal static void A0Set(ref IASet A, katum new_a0)
        {
            if (A == null)
            {
                Add(ref A, new_a0);
                return;
            }
            A.a0 = new_a0;
        }

        internal static void Add(ref IASet A, katum item)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            if (A == null)
            {
                A = new A1List(item);
                return;
            }
            switch (A.Count)
            {
                case 1:
                    A = new A2List(A.a0, item);
                    return;
                case 2:
                    A = new A3List(A.a0, ((A2List) A).a1, item);
                    return;
                case 3:
                    // The collection initializer calls AList.Add, giving an AList of the three old
                    // elements followed by item.
                    A = new AList(A) {item};


                    // ReSharper disable once RedundantJumpStatement
                    return;
                default:
                    // Conversion happens before the add, so these checks see the old count: with
                    // 16 members already present, the 17th member goes into an ASetDict.
                    if (A.Count > set_max)
                    {
                        if (A.GetType() != typeof (ASetDict))
                        {
                            A = new ASetDict(A);
                        }
                    }
                    else if (A.Count > list_max
                             && A.GetType() != typeof (ASet))
                    {
                        A = new ASet(A);
                    }
                    // ReSharper disable once PossibleNullReferenceException
                    A.Add(item);
                    return;
            }
        }

        internal static void Remove(ref IASet A, katum item)
        {
            if (A == null)
            {
                return;
            }
            var count = A.Count;
            switch (count)
            {
                // Counts 1 to 4 rebuild the next smaller fixed shape from the elements other than
                // item, compared with !=; a single-element set becomes null.
                case 1:
                    A = null;
                    return;
                case 2:
                    A = new A1List(A.Where(a => a != item).First());
                    return;
                case 3:
                    var pair = A.Where(a => a != item).ToArray();
                    A = new A2List(pair[0], pair[1]);
                    return;
                case 4:
                    var triple = A.Where(a => a != item).ToArray();
                    A = new A3List(triple[0], triple[1], triple[2]);
                    return;
            }
            // With five or more elements, the item is removed in place, and the reduced count then
            // chooses between AList and ASet.
            A.Remove(item);
            if (A.Count < set_min)
            {
                if (A.GetType() != typeof (AList))
                {
                    A = new AList(A);
                }
            }
            else if (A.Count < dict_min
                     && A.GetType() != typeof (ASet))
            {
                A = new ASet(A);
            }
        }

        /// <summary>
        /// A null attribute or instance collection is skipped through ?., and n.I only takes part
        /// if it implements IInstList.
        /// </summary>
        internal static void Compact(node<datum, katum> n)
        {
            // ReSharper disable once PossibleNullReferenceException
            ((IASet) n.A)?.Compact();
            (n.I as IInstList)?.Compact();
        }

        internal static void Expand(node<datum, katum> n)
        {
            // ReSharper disable once PossibleNullReferenceException
            ((IASet) n.A)?.Expand();
            (n.I as IInstList)?.Expand();
        }

        /// <summary>
        /// There is no null check here, so n.A must be set when this is called.
        /// </summary>
        internal static void a_a0_changed(node<datum, katum> n, katum a, katum old_a0)
        {
            // ReSharper disable once PossibleNullReferenceException
            ((IASet) n.A).a_a0_changed(a, old_a0);
        }

        /// <summary>
        /// A datum collection stays a List until it exceeds list_max (7) members, then becomes a
        /// HashSet, and it returns to a List below set_min (5) after a removal.
        /// </summary>
        internal static void Add(ref ICollection<datum> coll, datum item)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            if (coll == null)
            {
                coll = new List<datum>();
            }
            else
                if (coll.Count > list_max
                    && coll.GetType() != typeof (HashSet<datum>))
            {
                coll = new HashSet<datum>(coll);
            }
            // ReSharper disable once PossibleNullReferenceException
            coll.Add(item);
        }

        internal static void Remove(ref ICollection<datum> coll, datum item)
        {
            coll.Remove(item);
            if (coll.Count < set_min && coll.GetType() != typeof (List<datum>))
            {
                coll = new List<datum>(coll);
            }
        }

        internal static void Add(ref IInstList I, katum item)
        {
            if (I == null)
            {
                // A new instance list starts with a null owner; later growth and shrinking pass on
                // the owner of the list being replaced.
                I = new Inst1List(null, item);
                return;
            }
            var owner = I.owner;
            switch (I.Count)
            {
                case 1:
                    I = new Inst2List(owner, I[0], item);
                    return;
                case 2:
                    I = new Inst3List(owner, I[0], I[1], item);
                    return;
                case 3:
                    I = new InstList(I);
                    break;
                default:
                    if (I.Count > ilist_max
                        && I.GetType() != typeof (InstListDict))
                    {
                        I = new InstListDict(I);
                    }
                    break;
            }
            I.Add(item);
        }

        internal static void Remove(ref IInstList I, katum item)
        {
            var count = I.Count;
            switch (count)
            {
                case 1:
                    I = null;
                    return;
                case 2:
                    I = new Inst1List(I.owner, I[0] == item ? I[1] : I[0]);
                    return;
                case 3:
                    var pair = I.Where(i => i != item).ToArray();
                    I = new Inst2List(I.owner, pair[0], pair[1]);
                    return;
                // Removes from the four-element list first, then copies its first three entries
                // into an Inst3List.
                case 4:
                    I.Remove(item);
                    I = new Inst3List(I.owner, I[0], I[1], I[2]);
                    return;
            }
            I.Remove(item);
            if (I.Count < idict_min
                && I.GetType() != typeof (List<katum>))
            {
                I = new InstList(I);
            }
        }
    }
}
