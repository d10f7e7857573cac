/*
 * Holds three fixed board layouts of 7 rows by 5 columns and three matching hint scripts. curData
 * picks which pair GetCurList and GetQuick read. The static lists are filled in Awake, so those
 * reads work only after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoveGameData:MonoSingleton<RemoveGameData>
{
	public static int curData = 0;

	static List<List<List<int>>> allColor;

	/// <summary>
	/// Each value is a block type passed to RemoveBlock.RandomType, and -1 marks a cell with no
	/// block. Row 0 is the first list.
	/// </summary>
	List<List<int>> liColor1 = new List<List<int>>()
	{
		new List<int>(){1,2,1,1,0},
		new List<int>(){1,1,2,0,1},
		new List<int>(){0,4,0,0,3},
		new List<int>(){1,4,1,4,4},
		new List<int>(){-1,1,4,1,3},
		new List<int>(){-1,-1,0,-1,3},
		new List<int>(){-1,-1,2,-1,0},
	};

	List<List<int>> liColor2 = new List<List<int>>()
	{
		new List<int>(){3,2,3,3,0},
		new List<int>(){3,3,2,0,3},
		new List<int>(){0,4,0,0,3},
		new List<int>(){3,4,3,4,4},
		new List<int>(){-1,3,4,3,1},
		new List<int>(){-1,-1,0,-1,1},
		new List<int>(){-1,-1,2,-1,0},
	};

	List<List<int>> liColor3 = new List<List<int>>()
	{
		new List<int>(){1,4,1,1,0},
		new List<int>(){1,1,4,0,1},
		new List<int>(){0,2,0,0,3},
		new List<int>(){1,2,1,2,2},
		new List<int>(){-1,1,2,1,3},
		new List<int>(){-1,-1,0,-1,3},
		new List<int>(){-1,-1,4,-1,0},
	};

	static List<List<List<int>>> allQuick;

	/// <summary>
	/// Entries are {row, column} cells, read two at a time as a move's source and target. Eight
	/// entries make four moves, matching the four steps UIRemoveGame allows. For example, {2,1}
	/// then {2,2} moves the block at row 2, column 1 one column right.
	/// </summary>
	List<List<int>> liQuick1 = new List<List<int>>()
	{
		new List<int>(){2,1},
		new List<int>(){2,2},
		new List<int>(){1,3},
		new List<int>(){1,4},
		new List<int>(){0,1},
		new List<int>(){0,2},
		new List<int>(){3,1},
		new List<int>(){3,2},
	};

	List<List<int>> liQuick2 = new List<List<int>>()
	{
		new List<int>(){0,0},
		new List<int>(){0,1},
		new List<int>(){0,2},
		new List<int>(){0,1},
		new List<int>(){0,4},
		new List<int>(){0,3},
		new List<int>(){0,2},
		new List<int>(){0,3},
	};

	List<List<int>> liQuick3 = new List<List<int>>()
	{
		new List<int>(){0,0},
		new List<int>(){0,1},
		new List<int>(){0,2},
		new List<int>(){0,1},
		new List<int>(){0,4},
		new List<int>(){0,3},
		new List<int>(){0,2},
		new List<int>(){0,3},
	};

	void Awake()
	{
		allColor = new List<List<List<int>>>()
		{
			liColor1,
			liColor2,
			liColor3
		};

		allQuick = new List<List<List<int>>>()
		{
			liQuick1,
			liQuick2,
			liQuick3
		};
	}

	public static List<List<int>> GetCurList()
	{
		return allColor[curData];
	}

	/// <summary>
	/// cur is the raw entry index, which UIRemoveGame advances by two for each hint.
	/// </summary>
	public static List<int> GetQuick(int cur)
	{
		var l = allQuick[curData];
		return l[cur];
	}
}
