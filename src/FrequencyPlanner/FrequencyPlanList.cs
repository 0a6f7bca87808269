using System.Collections;

namespace FrequencyPlanner
{
	/*	Column Header Guide
		Narrowband - True or False
		INPUT FREQUENCY (fin) - input frequency in Hz
		NUMERATOR - F1 numerator value
		DENOMINATOR - F1 denominator value, used to multiply the input frequency by the numerator and divide the resukt hy the denominator 
		F1 - Equivalent to F1 = fin * (numerator/denominator)
		N1_HS - One of {1, 4, 5, 6, 7, or 9}		
		N1_LS - The number that results by dividing FOSC by N1_HS and can only be an even integer.  
		N2_HS - One of the following values{1, 4, 5, 6, 7, or 9}		
		N2_LS - used to divide N2_HS, must be an even number.  
		N31 - (1 to (219-5) or 1 to 524,254d).  This value is used to divide n2
		F3' - F3 prime = real F3 * N31
		FOSC - VCO frequency based on F1, N1_HS, N1_LS values
	*/


	public class FrequencyPlanList
	{
		//used for printing
		private const int divPad = 12;
		private const int frqPad = 20;

		private ArrayList _list;
		public FrequencyPlanList(){this._list = new ArrayList (); }
		
		public void Add(FrequencyPlanValues plan)
		{
			this._list.Add (plan);
		}

		public int Count
		{
			get {return this._list.Count;}
		}
		
		public FrequencyPlanValues Item(int index)
		{
			return (FrequencyPlanValues)this._list[index];
		}

		public override string ToString()
		{
			string s = "";
			for (int i = 0; i < Count; i++) 
			{
				s = s + Item(i).ToString() + "\r\n";
			}
			return s;
		}

		public string GetTitle() 
		{
			return ("band".PadLeft(frqPad, ' ') + "fin".PadLeft(frqPad, ' ') + 
				"num".PadLeft(divPad, ' ') + "den".PadLeft(divPad, ' ') + "fout".PadLeft(frqPad, ' ') + "N1_HS".PadLeft(divPad, ' ') +
				"N1_LS".PadLeft(divPad, ' ') + "N2_HS".PadLeft(divPad, ' ') + "N2_LS".PadLeft(divPad, ' ') + "N3".PadLeft(divPad, ' ') +
				"f3".PadLeft(frqPad, ' ') + "fosc".PadLeft(frqPad, ' ') + "\r\n");						
		}

		//This function is created to remove frequency items that are duplicated
		public FrequencyPlanList CreateUniqueListBasedOnF3()
		{
			Hashtable usedFreqs = new Hashtable();
			FrequencyPlanList retVal = new FrequencyPlanList();
			
			for (int i = 0; i < this.Count; i++)
			{
				if (usedFreqs.ContainsKey(this.Item(i).f3) == false)
				{
					usedFreqs.Add(this.Item(i).f3, this.Item(i).f3);
					retVal.Add((FrequencyPlanValues)this.Item(i).Clone());
				}
			}
			return retVal;			
		}
 
	}
}
