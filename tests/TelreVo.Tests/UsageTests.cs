/*
 * Shared fixtures, plus one test for each public use of the library. tnode is a minimal tree node
 * for Fabric. universe rebuilds the same fruit-and-color graph through datum.setup each time a
 * test class is constructed, which replaces the static root and store. UsageTests then covers
 * graph building and queries, time snapshots, removal, and conversion between katums and datums.
 * It also covers every save and load format, with and without insertion under a host, KatumX
 * lookups, Fabric propagation, the block arrays, and value comparison across numeric types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.AbstractExt;
using TelreVo.Datum.Atum;
using TelreVo.Datum.Concrete;
using Xunit;
using SellaVelX = SellaVel.Datum.AbstractExt.KatumX;

// The graph is process-wide static state (datum.thing and the store).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelreVo.Tests
{
    /// <summary>
    /// A small _abstract_node for Fabric, which callers hand in.
    /// </summary>
    class tnode : _abstract_node
    {
        public object O { get; set; }
        public List<tnode> kids = new List<tnode>();
        /// <summary>
        /// C yields null, so these nodes give Fabric their children through V only.
        /// </summary>
        public IEnumerable<_abstract_node> C { get { return null; } }
        public IEnumerable<_abstract_node> V { get { return kids; } }
    }

    /// <summary>
    /// A new universe for each test: thing with fruit (apple, cherry red; plum blue) and color
    /// (red, blue).
    /// </summary>
    public abstract class universe
    {
        /// <summary>
        /// Fields read by the derived test classes, set again on each construction, so every test
        /// sees its own graph.
        /// </summary>
        internal katum thing, fruit, color, red, blue, apple, cherry, plum;

        protected universe()
        {
            // A new atum store for each test instance, so nothing carries over from an earlier
            // test.
            thing = datum.setup(new atum());
            fruit = thing | "fruit";
            color = thing | "color";
            red = color | "red";
            blue = color | "blue";
            // @is returns the katum it is called on, which lets each fruit be created and colored
            // in one expression.
            apple = (fruit | "apple").@is(red);
            cherry = (fruit | "cherry").@is(red);
            plum = (fruit | "plum").@is(blue);
        }

        internal static string TempFile()
        {
            // Creates an empty file with a unique name, which the tests then overwrite.
            return Path.GetTempFileName();
        }
    }

    /// <summary>
    /// One test for each use of the parts.
    /// </summary>
    public class UsageTests : universe
    {
        [Fact]
        public void Universe_is_built_and_queried()
        {
            // | gets or creates a child, while & only finds one and gives null for a missing name.
            // With a katum on the right, & filters the instances (apple and cherry are red), and |
            // gives a list, here just thing.
            Assert.Same(apple, fruit | "apple");
            Assert.Same(apple, fruit & "apple");
            Assert.Null(fruit & "pear");
            Assert.Equal(new katum[] { apple, cherry }, fruit & red);
            Assert.Equal(new katum[] { thing }, fruit | color);
            Assert.Same(red, color.of(apple));
            Assert.Same(blue, color[plum]);
            Assert.Equal(new katum[] { blue }, color.sof(plum));
            // apple Is red yet Isa only fruit, the katum it was created under.
            Assert.True(apple.Is(red) && apple.Isa(fruit) && !apple.Isa(red));
            Assert.Equal(@"thing\fruit\apple", apple.path);

            // set replaces apple's color rather than adding one, so red loses apple as an
            // instance; isnot(blue) then leaves apple with no color.
            apple.set(blue);
            Assert.Same(blue, color.of(apple));
            Assert.False(red.hasI(apple));
            apple.isnot(blue);
            Assert.Null(color.of(apple));

            // getDatum returns the existing datum when there is one, so findDatum and a repeated
            // call give the same object, with exactly two attributes.
            var d = fruit.getDatum(red);
            Assert.Same(d, fruit.findDatum(red));
            Assert.Same(d, fruit.getDatum(red));
            Assert.True(d.hasA(fruit) && d.hasA(red) && d.countA == 2);
        }

        [Fact]
        public void Now_takes_time_snapshots()
        {
            var stock = thing | "stock";
            // now returns stock itself and adds a time-valued instance each call; color.of(stock)
            // reads blue, from the last call.
            Assert.Same(stock, stock.now(red));
            stock.now(blue);

            Assert.Equal(2, stock.countI);
            Assert.All(stock.I, i => Assert.IsType<time>(i.O));
            Assert.Same(blue, color.of(stock));
            // Once stock holds time instances, | with a name gives null. fruit already holds named
            // instances, so now on it gives null too.
            Assert.Null(stock | "plain");
            Assert.Null(fruit.now(red));
        }

        [Fact]
        public void Katums_are_removed_and_turned_into_datums_and_back()
        {
            katum pear = fruit | "pear";
            // remove takes the variable by ref and sets it to null, besides taking pear out of
            // fruit.
            katum.remove(ref pear);
            Assert.Null(pear);
            Assert.Null(fruit & "pear");

            katum c = cherry;
            // todatum removes cherry as a katum and returns the fruit-and-red datum that findDatum
            // still finds.
            var d = katum.todatum(ref c);
            Assert.Null(c);
            Assert.Null(fruit & "cherry");
            Assert.Same(d, fruit.findDatum(red));

            // tokatum turns the datum into a named child of fruit that is red, and apple's a0
            // becomes that child while apple stays red.
            var redFruit = katum.tokatum(ref d, "red fruit");
            Assert.Null(d);
            Assert.Same(redFruit, fruit & "red fruit");
            Assert.True(redFruit.Is(red));
            Assert.Same(redFruit, apple.a0);
            Assert.True(apple.Is(red));
        }

        [Fact]
        public void Save_then_load_and_load_insert()
        {
            var f = TempFile();
            var count = datum.countAll;
            Assert.True(katum.save(f));
            string rootName;
            // NumberOfDatums reads the datum count and the root name from the saved file.
            Assert.Equal(count, Filer.NumberOfDatums(f, out rootName));
            Assert.Equal("thing", rootName);

            // load replaces the graph, so the checks that follow go through datum.thing and not
            // the old fields.
            Assert.True(katum.load(f, new atum()));
            Assert.Equal(count, datum.countAll);
            var loadedColor = datum.thing & "color";
            Assert.Same(loadedColor & "blue", loadedColor.of((datum.thing & "fruit") & "plum"));

            var host = datum.setup(new atum(), "host");
            // loadInsert hangs the saved graph under host as a new katum valued "copy", with the
            // saved links kept below it.
            var inserted = katum.loadInsert(f, host, "copy");
            Assert.Equal("copy", inserted.O);
            Assert.Same(host, inserted.a0);
            Assert.True(((inserted & "fruit") & "apple").Is((inserted & "color") & "red"));
        }

        [Fact]
        public void Serialize_then_deserialize_and_deserialize_insert()
        {
            var f = TempFile();
            Assert.True(katum.serialize(f));

            Assert.True(katum.deserialize(f, new atum()));
            // deserialize builds a new root, so datum.thing no longer matches the thing field.
            Assert.NotSame(thing, datum.thing);
            Assert.True(((datum.thing & "fruit") & "cherry").Is((datum.thing & "color") & "red"));

            var host = datum.setup(new atum(), "host");
            var inserted = katum.deserializeInsert(f, host);
            Assert.Same(host, inserted.a0);
            Assert.NotNull((inserted & "fruit") & "plum");
        }

        [Fact]
        public void Compact_and_streamed_files_load_back()
        {
            var f = TempFile();
            FilerCompact.Save(thing, f);
            var root = FilerCompact.Load(new atum(), f);
            Assert.True(((root & "fruit") & "apple").Is((root & "color") & "red"));

            FilerCompactString.Save(root, f);
            root = FilerCompactString.Load(new atum(), f);
            Assert.True(((root & "fruit") & "plum").Is((root & "color") & "blue"));

            Streamer.Save(root, f);
            var host = datum.setup(new atum(), "host");
            // Streamer.Load creates the katum named "copy" under host and returns it.
            var loaded = Streamer.Load(host, "copy", f);
            Assert.Same(loaded, host & "copy");
            Assert.True(((loaded & "fruit") & "cherry").Is((loaded & "color") & "red"));
        }

        [Fact]
        public void KatumX_finds_by_path_index_and_instance()
        {
            // findByPath accepts a leading backslash or a path relative to the starting katum, and
            // gives null for an unknown step. The index list {0, 1} takes thing's first instance,
            // fruit, and then fruit's second, cherry.
            Assert.Same(apple, thing.findByPath(@"\fruit\apple"));
            Assert.Same(apple, fruit.findByPath("apple"));
            Assert.Null(thing.findByPath(@"fruit\pear"));
            Assert.Same(cherry, thing.findByInstanceIndex(new[] { 0, 1 }));
            Assert.Equal(new katum[] { apple, cherry }, fruit.whereInstanceIs(red));
            // that filters by an attribute, like whereInstanceIs, or by a predicate.
            Assert.Equal(new katum[] { apple, cherry }, fruit.that(red));
            Assert.Equal(new katum[] { plum }, fruit.that(i => i.Is(blue)));

            // The SellaVel KatumX separates steps with commas and may start at the root's own
            // name; "fruit," still resolves to fruit.
            Assert.Same(apple, SellaVelX.findByPath(thing, "thing,fruit,apple"));
            Assert.Same(fruit, SellaVelX.findByPath(thing, "fruit,"));
            Assert.Equal(new katum[] { plum }, SellaVelX.whereInstanceIs(fruit, blue));
        }

        [Fact]
        public void Fabric_propagates_down_a_tree()
        {
            var leaf = new tnode { O = "leaf" };
            var inner = new tnode { kids = { leaf } };
            var root = new tnode { kids = { inner, new tnode { O = "other" } } };
            var seen = new List<_abstract_node>();
            // Expected order: root is not acted on, then inner, then leaf below inner (whose O is
            // null), then other.
            Fabric.ParallelPropagate(root, new _signal { conditionToPropagate = n => n.O == null, action = seen.Add });
            Assert.Equal(new _abstract_node[] { inner, leaf, root.kids[1] }, seen);
        }

        [Fact]
        public void Large_arrays_cross_block_borders()
        {
            // Ten values against a size argument of 4; Count, enumeration and indexing must all
            // agree as for one plain array.
            var large = new LargeArray<int>(4);
            var veryLarge = new VeryLargeArray<int>(4);
            for (int i = 0; i < 10; i++)
            {
                large.Add(i);
                veryLarge.Add(i);
            }
            Assert.Equal(10, large.Count);
            Assert.Equal(10L, veryLarge.Count);
            Assert.Equal(Enumerable.Range(0, 10), large);
            Assert.Equal(Enumerable.Range(0, 10), veryLarge);
            Assert.Equal(5, large[5]);
            Assert.Equal(9, veryLarge[9]);
        }

        [Fact]
        public void Values_compare_across_numeric_types()
        {
            // Koec compares numbers by value across integer and floating types and hashes 5 and 5L
            // alike. A string never equals a number, and a short -1 differs from ushort.MaxValue
            // although both have the same 16 bits.
            Assert.True(Koec.EqualsStatic(5, 5L));
            Assert.True(Koec.EqualsStatic((byte)5, 5.0));
            Assert.Equal(new Koec().GetHashCode(5), new Koec().GetHashCode(5L));
            Assert.Equal(DBNull.Value.GetHashCode(), new Koec().GetHashCode(DBNull.Value));
            Assert.False(Koec.EqualsStatic("5", 5));
            Assert.False(Koec.EqualsStatic((short)-1, ushort.MaxValue));

            var n = thing | "n";
            // The katum operators compare its value with numbers of other types, and
            // CompareObjectTo gives -2 for a string value set against a plain object.
            Assert.True((n | 3) < 7L);
            Assert.True((n | 3.5) > (short)2);
            Assert.True((n | 3) == 3.0);
            Assert.True((n | (short)-1) < 5u);
            Assert.Equal(-2, (n | "a").CompareObjectTo(new object()));
        }
    }
}
