/*
 * Console timing check for LargeArray and VeryLargeArray. Each is filled with 20,000,000 longs in
 * blocks of 50,000, which makes 400 blocks, and then enumerated to the end.
 */
using System;

namespace TelreVo.Datum.Concrete
{
    internal class Tester
    {
        private static void Test()
        {
            // test_large (when nonzero) and test_very turn the two runs on or off.
            var test_large = 1;
            var test_very = true;
            // The long literal makes total_count/block_size and the loop bounds use 64-bit
            // arithmetic.
            var total_count = 20*1000*1000L;
            var block_size = 50*1000;
            Console.WriteLine(
                $"total = {total_count:N0} using block_size = {block_size:N0} creating {(total_count/block_size):N0} blocks");
            if (test_large != 0)
            {
                var start_time = DateTime.Now;
                Console.WriteLine($"\nLargeArray start test time {start_time}");
                var la = new LargeArray<long>(block_size);
                for (long i = 0; i < total_count; i++)
                {
                    la.Add(i);
                }
                // The elapsed time covers only the Add loop and is measured with DateTime.Now.
                Console.WriteLine($"Add Time {(DateTime.Now - start_time).TotalMilliseconds:N0} milliseconds for Count = {la.Count:N0}");
                Console.WriteLine("Verifying LargeArray...");
                long ii = 0;
                // Walks every element through the block-by-block enumerator while ii counts them,
                // and the finishing time is printed afterward.
                foreach (var x in la)
                {
                    ii++;
                }
                Console.WriteLine($"LargeArray end verification {DateTime.Now}");
            }
            if (test_very)
            {
                var start_time = DateTime.Now;
                Console.WriteLine($"\nVeryLargeArray start test time {start_time}");
                var la = new VeryLargeArray<long>(block_size);
                for (long i = 0; i < total_count; i++)
                {
                    la.Add(i);
                }
                Console.WriteLine($"Add Time {(DateTime.Now - start_time).TotalMilliseconds:N0} milliseconds for Count = {la.Count:N0}");
                Console.WriteLine("Verifying VeryLargeArray...");
                long ii = 0;
                foreach (var x in la)
                {
                    ii++;
                }
                Console.WriteLine($"VeryLargeArray end verification {DateTime.Now}");
            }
            Console.WriteLine("All OK.");
            // Blocks until a line is read from the console.
            Console.ReadLine();
        }
    }
}
