/*
 * Regression tests of the core katum and datum model, each run on a newly built universe. They
 * cover the instances of a katum used as a datum attribute, the counting of own instances, and
 * seta0 across attribute sets of several sizes and through removal. Also covered are the typed
 * getters, attribute reads at the root, char lookup, datum compaction, function-valued properties,
 * at() indexing and Fabric.ForEach. The asserts fix exact orders and null-versus-empty results, so
 * they show what callers can rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.AbstractExt;
using Xunit;

namespace TelreVo.Tests
{
    /// <summary>
    /// Faults of the core model that gave wrong results or threw on good input.
    /// </summary>
    public class ModelFaultTests : universe
    {
        [Fact]
        public void A_katum_used_as_a_datum_attribute_keeps_its_own_instances()
        {
            var green = color | "green";
            // The datum over fruit and green has no instances. Building it must not give green an
            // instance list, so green.I stays null and atI(0) gives null until green gets a child
            // of its own.
            Assert.Empty(fruit.getDatum(green).I);
            Assert.Null(green.I);
            Assert.Null(green.atI(0));

            var shade = green | "shade";
            Assert.Equal(new katum[] { shade }, green.I);
            Assert.Same(shade, green.at(0));
        }

        [Fact]
        public void Own_instances_are_told_from_others_by_reference()
        {
            // InstanceSupport counts the fruit under each color: red gets 2 (apple and cherry) and
            // blue gets 1 (plum). I0 holds red then blue in creation order, and I9 is empty.
            var support = color.InstanceSupport(fruit).ToDictionary(e => e.Key, e => e.Value);
            Assert.Equal(2, support[red]);
            Assert.Equal(1, support[blue]);
            Assert.Equal(new katum[] { red, blue }, color.I0);
            Assert.Empty(color.I9);
        }

        [Fact]
        public void Seta0_keeps_the_other_attributes()
        {
            var x1 = (thing | "x") | "x1";
            var y1 = (thing | "y") | "y1";
            var q1 = fruit | "q1";
            var d = fruit.getDatum(x1, y1);
            // seta0 puts q1 first and keeps x1 and y1 after it, so A reads q1, x1, y1.
            Assert.True(d.seta0(q1));
            Assert.Equal(new katum[] { q1, x1, y1 }, d.A);

            // More than seven attributes are held in a set, more than fifteen in an indexed one.
            var held = new[] { 8, 16 }.Select(n =>
            {
                // Each k gets n attributes named gi\v, and fruit as well, so it holds 9 and then
                // 17 attributes; this reaches both set forms named in the comment above.
                var k = fruit | ("k" + n);
                for (int i = 0; i < n; i++)
                    k.@is((thing | ("g" + i)) | "v");
                // seta0(plum) must replace fruit rather than add to it, which the loop below
                // checks in both set forms.
                k.seta0(plum);
                return k;
            }).ToArray();
            foreach (var k in held)
                Assert.True(k.hasA(plum) && !k.hasA(fruit) && k.a0 == plum);

            // An attribute's a0 can change while the set holding it is indexed by a0.
            katum g0 = thing | "g0", g1 = thing | "g1", w = g0 | "w";
            // w is filed under g0 in held[1]'s indexed set. After w moves to g1, findA(g0) must
            // return g0\v and not the stale entry for w.
            held[1].@is(w);
            Assert.Same(g1 | "v", held[1].findA(g1));
            w.seta0(g1);
            Assert.Same(g0 | "v", held[1].findA(g0));

            // Removing the owner moves its children up, through seta0.
            katum owner = plum;
            // Removing plum sends each k back to fruit, which was plum's own a0.
            katum.remove(ref owner);
            foreach (var k in held)
                Assert.True(k.hasA(fruit) && !k.hasA(plum) && k.a0 == fruit);
        }

        [Fact]
        public void Typed_getters_give_their_defaults_on_other_values()
        {
            // These hold a string, a DateTime and a Guid, none of them numeric or char, so every
            // typed getter gives its type's default. An int 7 still reads as 7L.
            foreach (var k in new[] { fruit, thing | DateTime.Now, thing | new Guid() })
            {
                Assert.Equal(0L, k.asLong);
                Assert.Equal(0d, k.asDouble);
                Assert.Equal((byte)0, k.asByte);
                Assert.Equal(0m, k.asDecimal);
                Assert.Equal('\0', k.asChar);
            }
            Assert.Equal(7L, (thing | 7).asLong);
        }

        [Fact]
        public void Root_attributes_read_as_empty()
        {
            // Both lists have three entries, and Px ends in null at the root. thing has no Cd
            // entries, and hasCd on it gives false rather than failing.
            Assert.Equal(new katum[] { fruit, red, thing }, apple.A0x);
            Assert.Equal(new katum[] { thing, color, null }, apple.Px);
            Assert.Equal(0, thing.countCd);
            Assert.False(thing.hasCd(fruit.getDatum(red)));
        }

        [Fact]
        public void Chars_are_found_among_many_instances()
        {
            var letter = thing | "letter";
            // Twelve char instances; both & and get must find the existing 'c', and get must not
            // add a second one.
            for (char c = 'a'; c <= 'l'; c++)
                letter.get(c);
            Assert.Equal('c', (letter & 'c').O);
            Assert.Same(letter & 'c', letter.get('c'));
        }

        [Fact]
        public void Datums_compact_and_expand()
        {
            var d = fruit.getDatum(red);
            // compact followed by expand must give back the same instances in the same order:
            // apple, then cherry.
            d.compact();
            d.expand();
            Assert.Equal(new katum[] { apple, cherry }, d.I);
        }

        [Fact]
        public void Sof_evaluates_functions_against_the_item_asked_about()
        {
            var size = thing | "size";
            // The function reads the item it is passed, so for plum it gives "plum".Length = 4.
            // Both of and sof must call it with plum, not with fruit, where the property is set.
            function length = (f, property, item) => ((katum)item).asString.Length;
            fruit.@is(size | length);
            Assert.Equal(4, size.of(plum).O);
            Assert.Equal(new object[] { 4 }, size.sof(plum).Select(k => k.O));
        }

        [Fact]
        public void At_past_the_end_returns_null()
        {
            var pear = fruit | "pear";
            // After pear, fruit has four instances. Negative indexes count from the end, so 3 and
            // -1 both give pear, while 4 is past the end and gives null.
            Assert.Same(pear, fruit.at(3));
            Assert.Same(pear, fruit.at(-1));
            Assert.Null(fruit.at(4));
            // Index 0 on thing gives fruit, and fruit has no tenth instance, so the lookup gives
            // null.
            Assert.Null(thing.findByInstanceIndex(new[] { 0, 9 }));
        }

        [Fact]
        public void ForEach_instance_acts_on_leaf_objects()
        {
            var leaf = new tnode { O = "leaf" };
            var inner = new tnode { kids = { leaf, new tnode { O = "skipped" } } };
            var root = new tnode { kids = { inner } };
            var seen = new List<_abstract_node>();
            // Only leaves are acted on: inner has children, and the predicate shuts out "skipped".
            // With a null predicate, both leaves are acted on in order.
            Fabric.ForEach.Instance(root, n => (string)n.O != "skipped", seen.Add);
            Assert.Equal(new _abstract_node[] { leaf }, seen);
            seen.Clear();
            Fabric.ForEach.Instance(root, null, seen.Add);
            Assert.Equal(new _abstract_node[] { leaf, inner.kids[1] }, seen);
        }
    }
}
