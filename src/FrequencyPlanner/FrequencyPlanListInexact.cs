using System;
using System.Collections;

namespace FrequencyPlanner
{
	
	public class FrequencyPlanListInexact
	{				
		private ArrayList _list;

		public FrequencyPlanListInexact()
		{
			this._list = new ArrayList();
		}

		public void Add(FrequencyPlanValuesInexact plan)
		{
			this._list.Add (plan);
		}

		public int Count
		{
			get {return this._list.Count;}
		}
		
		public FrequencyPlanValuesInexact Item(int index)
		{
			return (FrequencyPlanValuesInexact)this._list[index];
		}

		/// <summary>
		/// Ascending absolute ppm error. The relative order of ties is not preserved.
		/// </summary>
		public void Sort()
		{
			this._list.Sort (FrequencyPlanValuesInexact.sortErrorAscending());
		}
	}
}
