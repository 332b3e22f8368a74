using UnityEngine;
using System.Collections.Generic;

public class UsableItems 
{
	private string filePath = "etc/UsableItems.pdt";
	private int themeCount;
	private int itemCount = 8;
	private SortedDictionary<int, IAPItem[]> data = new SortedDictionary<int, IAPItem[]>();
	
	public UsableItems()
	{
		SetData();
	}
	
	public IAPItem[] GetRecomendItem(int theme,int stage)
	{
		IAPItem[] result = new IAPItem[itemCount];
		// TryGetValue replaces the preallocated array, so an unknown key returns null; theme 2,
		// stage 5 reads key 205.
		data.TryGetValue(theme*100+stage,out result);
		return result;
	}
	
	private void SetData()
	{
		CSVLoader csvLoader = new CSVLoader(filePath);
		
		csvLoader.SetLine(2);
		int id = 0;
		IAPItem[] item = null;
		
		// With 49 values per row, (49-1)/8 gives 6 themes.
		themeCount = (int)(csvLoader.ValueMaxNum-1)/itemCount;
		
		do
		{
			id = csvLoader.GetInt();
			for(int i=1;i<=themeCount;i++)
			{
				item = new IAPItem[itemCount];
				
				// Each slot adds its own index to the value read, so a value of 0 in slot 3 gives
				// theme0Item0+3.
				item[0] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()));
				item[1] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 1);
				item[2] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 2);
				item[3] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 3);
				item[4] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 4);
				item[5] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 5);
				item[6] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 6);
				item[7] = (IAPItem)((int)IAPItem.theme0Item0 + (csvLoader.GetInt()) + 7);
				data.Add(id+(i*100),item);
			}
			
		}
		while(csvLoader.NextLine());
	}
}
