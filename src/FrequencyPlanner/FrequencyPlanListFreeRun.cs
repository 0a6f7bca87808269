/*
 * Holds free-run frequency plan results in an untyped ArrayList. It can sort them by the size of
 * their output error and write them out as comma-separated text.
 */
using System;
using System.Collections;
using System.IO;

namespace FrequencyPlanner
{
	
	public class FrequencyPlanListFreeRun
	{				
		private ArrayList _list;

		public FrequencyPlanListFreeRun()
		{
			this._list = new ArrayList();
		}

		public void Add(FrequencyPlanValuesFreeRun plan)
		{
			this._list.Add (plan);
		}

		public int Count
		{
			get {return this._list.Count;}
		}
		
		public FrequencyPlanValuesFreeRun Item(int index)
		{
			return (FrequencyPlanValuesFreeRun)this._list[index];
		}

		/// <summary>
		/// Orders the plans by absolute ppm error, smallest first, so the closest match is at index
		/// 0. ArrayList.Sort is not stable, so plans with equal error may end up in any order.
		/// </summary>
		public void Sort()
		{
			this._list.Sort (FrequencyPlanValuesFreeRun.sortErrorAscending());
		}

		public override string ToString()
		{
			string s = "";
			for (int i = 0; i < this.Count; i++) 
			{
				s = s + this.Item(i).ToString() + "\r\n";
			}
			return s;
		}

		public void SaveToCSVFile(string fileName)
		{
				
			StreamWriter sw = null;
			try
			{
				sw = new StreamWriter(fileName);
				// The header columns match FrequencyPlanValuesFreeRun.ToString, with a 1-based row
				// number added in front. Changing one means changing the other.
				sw.WriteLine("row number,fin (Hz),fout (Hz),fout actual (Hz),error (ppm),fout/XA-XB ratio,f3 (Hz),XA-XB (Hz),numerator,denominator,fosc (Hz),N1,N1_HS,N1_LS,N2,N2_HS,N2_LS,N31,N32");
				
				for (int i = 0; i < this.Count; i++) 
				{
					sw.WriteLine((i+1).ToString() + "," + this.Item(i).ToString());
					sw.Flush();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Closing in finally releases the file even when a write throws.
				if (sw != null)
					sw.Close();
			}

		}
	}
}
