/*
 * Regression tests that save the shared universe graph in each file format and check what loads
 * back. They cover ulong values and datum parent links, values a format cannot stream, value types
 * a loader refuses to build, the write order of deep katums, and time snapshots. Each test
 * inherits a newly built universe. Each load puts a new atum store in place, so the checks after
 * it read datum.thing or the returned root instead of the inherited fields.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.AbstractExt;
using TelreVo.Datum.Atum;
using Xunit;

namespace TelreVo.Tests
{
    /// <summary>
    /// Saved graphs that did not load back as they were.
    /// </summary>
    public class FileFaultTests : universe
    {
        /// <summary>
        /// opaque has no [Serializable] and loads back as the placeholder text below; foreign is
        /// serializable, yet every loader in the tests throws SerializationException on it.
        /// </summary>
        class opaque { }
        [Serializable]
        class foreign { }

        /// <summary>
        /// Text that a loaded katum carries in place of a value that could not be written; the
        /// tests find that katum by value with &amp;.
        /// </summary>
        const string placeholder = "streaming of type not implemented";

        [Fact]
        public void Filer_keeps_ulong_values_and_datum_parents()
        {
            // ulong.MaxValue is larger than any long, so it only passes the Equals check after
            // load if the filer keeps it as a ulong.
            thing.get(ulong.MaxValue);
            var cv = (thing | "c") | "cv";
            var d1 = fruit.getDatum(cv);
            // d2 is over cv and red, and its Cd holds only d1, the datum over cv alone. After the
            // reload, d1L must have no Cd entries and the reloaded d2 must list d1L.
            var d2 = fruit.getDatum(cv, red);
            Assert.Equal(new datum[] { d1 }, d2.Cd);
            var f = TempFile();
            katum.save(f);

            katum.load(f, new atum());
            Assert.Contains(datum.thing.I, k => ulong.MaxValue.Equals(k.O));
            katum fruitL = datum.thing & "fruit", cvL = (datum.thing & "c") & "cv", redL = (datum.thing & "color") & "red";
            var d1L = fruitL.findDatum(cvL);
            Assert.Equal(0, d1L.countCd);
            Assert.Equal(new datum[] { d1L }, fruitL.findDatum(cvL, redL).Cd);
        }

        [Fact]
        public void Values_that_cannot_be_streamed_load_as_text()
        {
            var f = TempFile();
            thing.get(new opaque());
            katum.save(f);
            katum.load(f, new atum());
            Assert.NotNull(datum.thing & placeholder);

            // A new universe holding only a Guid, written by Streamer, must also load with the
            // placeholder in place of that value.
            datum.setup(new atum()).get(Guid.NewGuid());
            Streamer.Save(datum.thing, f);
            // Streamer.Load is given an empty name here, and the placeholder is looked for
            // directly on the katum it returns.
            var loaded = Streamer.Load(datum.setup(new atum(), "host"), "", f);
            Assert.NotNull(loaded & placeholder);
        }

        [Fact]
        public void Files_build_only_core_and_model_types()
        {
            string f = TempFile(), g = TempFile(), h = TempFile();
            var id = Guid.NewGuid();
            thing.get(id);
            katum.save(f);
            Assert.True(katum.load(f, new atum()));
            Assert.NotNull(datum.thing & id);

            datum.thing.get(new foreign());
            katum.save(f);
            katum.serialize(g);
            FilerCompact.Save(datum.thing, h);
            // All three formats save the foreign value without error and refuse it on load, while
            // the Guid value above makes the round trip through katum.save and katum.load.
            Assert.Throws<SerializationException>(() => katum.load(f, new atum()));
            Assert.Throws<SerializationException>(() => katum.deserialize(g, new atum()));
            Assert.Throws<SerializationException>(() => FilerCompact.Load(new atum(), h));
        }

        [Fact]
        public void Compact_and_streamed_files_write_each_katum_after_its_a0()
        {
            var x = (((thing | "a") | "b") | "c") | "x";
            x.@is(red);
            var f = TempFile();
            // loadedWell follows a, b, c, x by name from the loaded root and checks that x is
            // still red. x lies four levels deep, so its parent chain has to be read before it for
            // the lookup to succeed.
            Func<katum, bool> loadedWell = root =>
                ((((root & "a") & "b") & "c") & "x").Is((root & "color") & "red");

            FilerCompact.Save(thing, f);
            Assert.True(loadedWell(FilerCompact.Load(new atum(), f)));
            FilerCompactString.Save(datum.thing, f);
            Assert.True(loadedWell(FilerCompactString.Load(new atum(), f)));
            Streamer.Save(datum.thing, f);
            Assert.True(loadedWell(Streamer.Load(datum.setup(new atum(), "host"), "", f)));
        }

        [Fact]
        public void Compact_file_keeps_time_snapshots()
        {
            var stock = thing | "stock";
            stock.now(red);
            // The pause gives the second snapshot a later clock reading than the first.
            Thread.Sleep(2);
            stock.now(blue);
            var f = TempFile();
            FilerCompact.Save(thing, f);

            var loaded = FilerCompact.Load(new atum(), f) & "stock";
            Assert.Equal(2, loaded.countI);
            Assert.All(loaded.I, i => Assert.IsType<time>(i.O));
            // The loaded time values must match the originals one for one and in order, not just
            // in count.
            Assert.Equal(stock.I.Select(i => i.O), loaded.I.Select(i => i.O));
        }
    }
}
