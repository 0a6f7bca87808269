// Example: finds the exact plans for fout = fin * numerator / denominator, programs the first one
// into an Si5368 on the simulated board, and reads it back.
using System;
using FrequencyPlanner;
using PrecisionClock;
using PrecisionClockEVB;

class Program
{
    static int Main(string[] args)
    {
        long fin, numerator, denominator;
        // Each argument must parse as a long and be positive. For example, "19440000 8 1" asks for
        // fout = 19440000 * 8 / 1 = 155520000 Hz. Any other input prints the usage and exits with
        // 1.
        if (args.Length != 3 || !long.TryParse(args[0], out fin) || !long.TryParse(args[1], out numerator)
            || !long.TryParse(args[2], out denominator) || fin <= 0 || numerator <= 0 || denominator <= 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- <fin in Hz> <numerator> <denominator>");
            return 1;
        }

        // The last argument is the narrowband flag, which FrequencyPlanPin also passes to
        // FindDividers.
        FrequencyPlanList plans = new FrequencyPlan().FindDividers(fin, numerator, denominator, true);
        // The title and list are printed before the count check, so an empty result still shows
        // its heading.
        Console.Write(plans.GetTitle());
        Console.Write(plans.ToString());
        if (plans.Count == 0)
        {
            Console.WriteLine("No exact plan exists for this ratio.");
            return 1;
        }

        PrecisionClk clock = new PrecisionClk();
        clock.Open(true, ChipTypeOption.Si5368, Identifier.MCU_IDENTIFIER);
        clock.SetFrequencies(plans.Item(0));
        FrequencyPlanValues readBack = clock.GetFrequencies(fin);
        Console.WriteLine("Output frequency read back: " + readBack.fout.ToString() + " Hz");

        // The bandwidths are worked out for the same first plan that was programmed and read back.
        LoopBandwidthValues bandwidths = new LoopBandwidth(ChipTypeOption.Si5368).CalculateBandwidths(plans.Item(0));
        Console.Write(bandwidths.GetTitle());
        Console.Write(bandwidths.ToString());
        return 0;
    }
}
