/*
 * Builds a fruit-and-color graph from the static datum root and prints a few queries over it. It
 * then saves the whole graph to the file named by the first argument, or to fruit.datum when no
 * argument is given, and loads that file into a new atum store. The last lines print counts and
 * names read back from the reloaded graph.
 */
using System;
using System.Linq;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.Atum;

namespace TelreVo.Example
{
    /// <summary>
    /// Builds a small universe, queries it, saves it for the Duv viewer and loads it back.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            var fileName = args.Length > 0 ? args[0] : "fruit.datum";

            var thing = datum.setup(new atum());
            // With a string on the right, | returns the named child, creating it if it is missing;
            // @is gives the fruit its color attribute and returns the fruit itself.
            var fruit = thing | "fruit";
            var color = thing | "color";
            var red = color | "red";
            var apple = (fruit | "apple").@is(red);
            (fruit | "cherry").@is(red);
            var plum = (fruit | "plum").@is(color | "blue");
            var sweet = fruit.getDatum(red);

            Console.WriteLine("fruit: " + string.Join(", ", fruit.I.Select(i => i.O)));
            Console.WriteLine("red fruit: " + string.Join(", ", (fruit & red).Select(i => i.O)));
            Console.WriteLine("color of plum: " + color.of(plum).O);
            Console.WriteLine("path of apple: " + apple.path);
            Console.WriteLine("datum: " + sweet);

            katum.save(fileName);
            Console.WriteLine("saved " + datum.countAll + " datums to " + fileName);

            // Loading replaces datum.thing with the reloaded root, so the lines after this look
            // names up again with & instead of reusing the local katums.
            katum.load(fileName, new atum());
            Console.WriteLine("loaded " + datum.countAll + " datums, root " + datum.thing.O);
            Console.WriteLine("fruit: " + string.Join(", ", (datum.thing & "fruit").I.Select(i => i.O)));
            return 0;
        }
    }
}
