using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// Chooses which edge set node.scan and basicSet follow; any other value makes basicSet return
    /// null.
    /// </summary>
    public enum BasicSetType : int { A, Cd, Vd, I }
    /// <summary>
    /// Definition with enough adequate strength to define how vertices connect.
    /// </summary>
    /// <typeparam name="TD">The type must self-denote</typeparam>
    /// <typeparam name="TK">Must denote a node with data affirming its relating to a1</typeparam>
    public interface Inode<TD, TK>
        where TD : node<TD, TK>
        where TK : IHasObject, TD
    {
        /// <summary>
        /// Ordinary data for OT.
        /// </summary>
        IEnumerable<TK> A { get; }
        /// <summary>
        /// A enumeration.
        /// </summary>
        IEnumerable<TK> Ax { get; }
        /// <summary>
        /// Structure data for this.
        /// </summary>
        IEnumerable<TD> Cd { get; }
        /// <summary>
        /// Cd enumeration.
        /// </summary>
        IEnumerable<TD> Cdx { get; }
        /// <summary>
        /// Count A.
        /// </summary>
        int countA { get; }
        /// <summary>
        /// Count Cd.
        /// </summary>
        int countCd { get; }
        /// <summary>
        /// Count I.
        /// </summary>
        int countI { get; }
        /// <summary>
        /// Count values for this.
        /// </summary>
        int countVd { get; }
        /// <summary>
        /// For this OT, the instances.
        /// </summary>
        IEnumerable<TK> I { get; }
        /// <summary>
        /// For this OT, the instances as a watched system with heartbeat.
        /// </summary>
        IEnumerable<TK> Ix { get; }
        /// <summary>
        /// State defintion.
        /// </summary>
        IEnumerable<TD> Vd { get; }
        /// <summary>
        /// Cx.
        /// </summary>
        IEnumerable<TD> Vdx { get; }
        /// <summary>
        /// Allow computations as enumeration thereon.
        /// </summary>
        void act<T>(ScanConditions<TD> sc, Action<T> action) where T : TD;
        /// <summary>
        /// Called when an item's a0 changes, with the previous a0 passed in.
        /// </summary>
        void a_a0_changed(katum item, katum old_a0);
        /// <summary>
        /// Enumeration for BasicSetType s value.
        /// </summary>
        IEnumerable<TD> basicSet(BasicSetType s);
        /// <summary>
        /// Counterpart of expand.
        /// </summary>
        void compact();
        /// <summary>
        /// When possible, reset resources for taking less space.
        /// </summary>
        void expand();
        /// <summary>
        /// Find object instance closest to aa0.
        /// </summary>
        TK findA(TK aa0);
        /// <summary>
        /// Membership tests for each edge set.
        /// </summary>
        bool hasA(TK item);
        bool hasCd(TD item);
        bool hasI(TK item);
        bool hasVd(TD item);
        /// <summary>
        /// Reorders instances by position; false signals failure, as with swapI.
        /// </summary>
        bool moveI(int from, int to);
        /// <summary>
        /// Enumeration according to conditions defined in sc.
        /// </summary>
        IEnumerable<T> scan<T>(ScanConditions<TD> sc) where T : TD;
        /// <summary>
        /// Switch order of instance 1 and 2 adds (if fails, returns false).
        /// </summary>
        bool swapI(int index1, int index2);
    }
    /// <summary>
    /// A wider set list than BasicSetType; only BasicSetType is used by scan.
    /// </summary>
    public enum SetType : int { A, Cd, C, Vd, V, I, Vx, Cx, A0, I0, A0x, I0x }
    /// <summary>
    /// Minimal node view used by Fabric propagation: O is null for inner nodes, and C and V give
    /// the up and down neighbours.
    /// </summary>
    public interface _abstract_node
    {
        object O { get; }
        IEnumerable<_abstract_node> C { get; }
        IEnumerable<_abstract_node> V { get; }
    }
}
