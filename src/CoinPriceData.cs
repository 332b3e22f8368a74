/*
 * Loads the coin price table from etc/Coin.pdt once, in the constructor, into an id-keyed sorted
 * table. GetCoinNumber and GetCoinInfo then only look rows up, and return zero or empty strings
 * for ids that are absent.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
/// <summary>
/// 코인 가격 데이터 테이블입니다.
/// </summary>
//------------------------------------------------------------------------------
public class CoinPriceData
{

	/// <summary>
	/// One row of the table; both columns are kept as the raw strings read from the file.
	/// </summary>
	struct CoinInfo
	{
		public string number;
		public string price;
				
		public CoinInfo( string setNumber, string setPrice)
		{
			number = setNumber;
			price = setPrice;
		}
		
	}
	// 테이블
	SortedDictionary<int, CoinInfo> coinTable = new SortedDictionary<int, CoinInfo>();


	//------------------------------------------------------------------------------
	/// <summary>
	/// 생성자입니다.
	/// </summary>
	//------------------------------------------------------------------------------
	public CoinPriceData()
	{
		ReadData ();
	}

	public int GetCoinNumber(int id)
	{
		CoinInfo info;
		int ret = 0;

		// A missing id gives 0; a present number whose text is not an integer makes int.Parse
		// throw.
		if (coinTable.TryGetValue (id, out info)) {
			Debug.Log(info.number);
			ret = int.Parse(info.number);
		}

		return ret;
	}
	//------------------------------------------------------------------------------
	/// <summary>
	/// 읽어온 코인기 정보를 반환 합니다.
	/// </summary>
	//------------------------------------------------------------------------------
	public void GetCoinInfo( int coinID, out string coinNumber, out string coinPrice)
	{
		coinNumber = string.Empty;
		coinPrice = string.Empty;
		CoinInfo info;
		
		// 등록되있는 코인 정보를 가지고 온다.
		if( coinTable.TryGetValue(coinID , out info) )
		{
			coinNumber = info.number;
			coinPrice = info.price;
		}
	}

	private void ReadData()
	{
		string path = "etc/Coin.pdt";
		CSVLoader csv = new CSVLoader(path);
		
		for (int i = 0; i < csv.LineMaxNum; i++) {
			// Arguments are evaluated left to right, so the first value read on a line is the key,
			// then the number, then the price. A repeated key makes Add throw.
			coinTable.Add(csv.GetInt(), new CoinInfo(csv.GetString(), csv.GetString()));
			csv.NextLine();
		}
	}
}
