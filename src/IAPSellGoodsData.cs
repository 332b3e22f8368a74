/*
 * Maps each goods id read from etc/GoodsPrice.pdt to its price; the first integer on a line is the
 * key and the second is the price.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPSellGoodsData {

	SortedDictionary<int, int> goodsList = new SortedDictionary<int, int> ();

	public IAPSellGoodsData ()
	{
		ReadData ();	
	}

	public int GetIAPGoodsPrice (IAPGoods goods)
	{
		// An id not in the file throws KeyNotFoundException.
		return goodsList [(int)goods];
	}

	private void ReadData ()
	{
		string path = "etc/GoodsPrice.pdt";
		CSVLoader csv = new CSVLoader (path);
		for (int i = 0; i < csv.LineMaxNum; i++) {
			goodsList.Add (csv.GetInt (), csv.GetInt ());
			csv.NextLine ();
		}
	}
}
