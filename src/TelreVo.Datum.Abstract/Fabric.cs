/*
 * Walks a tree of _abstract_node depth-first under a _signal that picks the direction and the
 * per-node tests. ParallelPropagate goes through a node's children, runs the signal's action on
 * those passing conditionToAct, and recurses into those passing conditionToPropagate.
 * ForEach.Instance builds such a signal to act on nodes holding an object, descending only through
 * nodes that hold none.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
    public class _signal
    {
        public bool up
        {
            get; set;
        }
        public Predicate<_abstract_node> conditionToPropagate
        {
            get; set;
        }
        public Predicate<_abstract_node> conditionToAct
        {
            get; set;
        }
        public Predicate<_abstract_node> conditionToEnd
        {
            get; set;
        }
        public Action<_abstract_node> action
        {
            get; set;
        }
    }

    public class Fabric
    {
        /// <summary>
        /// Recurses on the calling thread once per propagating child. The node passed in is never
        /// acted on itself, only nodes reached from it.
        /// </summary>
        public static void ParallelPropagate(_abstract_node node, _signal s)
        {
            // up selects C, otherwise V; a null set ends this level.
            IEnumerable<_abstract_node> d = s.up ? node.C : node.V;
            if (d != null)
            {
                foreach (_abstract_node c in d)
                {
                    // A null conditionToAct acts on every child, and a child may be both acted on
                    // and descended into.
                    if (s.conditionToAct == null || s.conditionToAct(c))
                        s.action(c);
                    // Unlike conditionToAct, a null conditionToPropagate means no descent, so the
                    // walk stays one level deep.
                    if (s.conditionToPropagate != null && s.conditionToPropagate(c))
                        ParallelPropagate(c, s);
                }
            }
        }

        public static void ReturnObjects(_abstract_node n)
        {
        }

        public class ForEach
        {
            public static void Instance(_abstract_node node, Predicate<_abstract_node> condition,
                Action<_abstract_node> add_action)
            {
                // Example: a child with null O is skipped by the action but descended into; a
                // grandchild with O set is acted on if condition holds and not descended into, so
                // an object ends its branch.
                _signal s = new _signal()
                {
                    up = false,
                    conditionToPropagate = n => n.O == null,
                    conditionToAct = n => n.O != null,
                    action = add_action
                };
                // ANDs the conditionToAct set just above with condition; a null condition leaves it
                // as it is.
                s.conditionToAct = AndPredicate(s.conditionToAct, condition);
                ParallelPropagate(node, s);
            }

            /// <summary>
            /// A null predicate returns the other one unchanged.
            /// </summary>
            private static Predicate<_abstract_node> AndPredicate(
                Predicate<_abstract_node> a1,
                Predicate<_abstract_node> a2
                )
            {
                if (a1 == null)
                    return a2;
                else if (a2 == null)
                    return a1;
                else
                    return n => a1(n) && a2(n);
            }
        }
    }

    class User
    {
        static void test1()
        {
            Fabric.ForEach.Instance(null, null, Fabric.ReturnObjects);
        }
    }
}
