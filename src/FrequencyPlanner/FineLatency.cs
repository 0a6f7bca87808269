using System;

namespace FrequencyPlanner
{
	public class FineLatency 
	{	
		
		private FineLatencyList _list;
		/// <summary>
		/// Builds the fine-latency table from a loop-bandwidth answer. The list is seeded with the
		/// first item's k, and entries are only added when the answer holds more than three items.
		/// Rank counts down, so item 0 gets rank Count-1 and the last item gets rank 0.
		/// </summary>
		public FineLatency(LoopBandwidthValues currAnswer)
		{
			FineLatencyValues val;
			int k;

			int rankCounter = currAnswer.Count - 1;
			//the answer provided is from the current frequency programming
			this._list = new FineLatencyList(currAnswer.GetkItem(0));
			if (currAnswer.Count > 3)
			{
				for (int i = 0; i < currAnswer.Count; i++) 
				{
					k = currAnswer.GetkItem(i);
					val = new FineLatencyValues();
					val.resolution = GetFineLatencyResolution(currAnswer.Getf3dbItem(i));
					val.k = k;
					val.rank = rankCounter;
					rankCounter--;
					this._list.Add(val);
				}
			}
		}

		public FineLatencyList FineLatencyTable
		{
			get{return this._list;}
		}
		
		/// <summary>
		/// A negative val_ps means the fine latency will be advanced... a postive will be delayed
		/// </summary>
		public static int ConvertFromPicosecond(int val_ps, int shiftCount, int resolution) 
		{
			// Inputs beyond ±110 ps are rejected before any conversion.
			if ((Math.Abs(val_ps) > 110))
				throw new ArgumentOutOfRangeException("fine latency value in picoseconds", "The fine latency value cannot be greater than 110ps or less than -110ps.");
			//see page 40 of the SE5045 specs
			int convert = val_ps / resolution;
			// Positive (delayed) values are negated and stored as a 15-bit two's complement code.
			// Zero and negative (advanced) values are stored as their positive magnitude.
			if (val_ps > 0) 
			{
				int res = convert << shiftCount;
				return FindTwosComplement(false, 15, (-1 * res));
			} 
			else 
			{
				int convertPositive = convert * -1;
				return convertPositive << shiftCount;
			}			
		}

		public static int ConvertFromBinary(int val_bin, int shiftCount, int resolution) 
		{
			int result = 0;
			// Bit 14 is the sign bit of the 15-bit field.
			if ((val_bin & 0x4000) == 0x4000) 
			{
				// Is a negative number.				
				int answer = FindTwosComplement(true, 15, val_bin);
				int res = answer >> shiftCount;
				result = -1*res*resolution;
				
			} 
			else 
			{
				int res = val_bin >> shiftCount;
				result = -1*res*resolution;				
			}
			
			return result;
		}


		static int[] bwTable = new int[]{55, 120, 240, 480, 960, 1960, 4000, 8200};
		/// <summary>
		/// Linear interpolation between neighbouring table entries gives 9 at the lower edge,
		/// falling toward 4.5 at the upper edge. For example, 55 gives 4.5*(1+65/65) = 9, and 87.5
		/// gives 6.75, which rounds to 7. A bandwidth below 55 or at or above 8200 matches no band
		/// and returns 0.
		/// </summary>
		public static int GetFineLatencyResolution(double loopBw)
		{
			int resolutionRounded = 0;
			double resolutionUnRounded = 0;
			
			for(int i=0; i<bwTable.Length - 1; i++)
			{
				if (loopBw >= bwTable[i] && loopBw < bwTable[i + 1])
				{
					//tr + crossover = 4.5
					//y = mx + b, where x is bwTable[i]... x_2 is bwTable[i+1]
					//the slope is part of the frequency range that we are in (pg 40 of the SE5045L spec)
					resolutionUnRounded = (4.5) * (1.0 + ( (double)(bwTable[i+1] - loopBw) / (double)(bwTable[i+1] - bwTable[i])));
					break;
				}
			}
			
			resolutionRounded = (int) Math.Round(resolutionUnRounded, 0);
			return resolutionRounded;
		}	

		/// <summary>
		/// When fromBinToDec is false, a negative val maps to 2^numberBits + val (with 15 bits, -5
		/// becomes 32763). When it is true and bit 2^(numberBits-1) is set, the result is val -
		/// 2^numberBits.
		/// </summary>
		public static int FindTwosComplement (bool fromBinToDec, byte numberBits, int val) 
		{
			if (fromBinToDec) 
			{
				int x = (int)Math.Pow(2, numberBits-1) & val;
				int y = x/numberBits;

				if (y == 0) 
				{
					return val; // 000/111
				} 
				else 
				{
					return -1*((int)Math.Pow(2, numberBits) - val);
				}				
			} 
			else 
			{
				if (val < 0) 
				{
					return (int)Math.Pow(2, numberBits) - (-1*val);
				} 
				else 
				{
					return val;
				}
			}
			
		}
		
	}
}
