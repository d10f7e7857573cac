/*
 * Runs a match-three board of rowNum by columnNum cells, filled from the current RemoveGameData
 * layout; empty cells hold null. SwitchBlock moves a block one column left or right, either
 * swapping it with its neighbour or sliding it into an empty cell. A coroutine then repeatedly
 * gathers every horizontal and vertical run of three into matchList, removes those blocks and
 * drops the rest toward row 0, until no run is left. CheckWin then lets a step be counted while
 * blocks remain, or records the pass once the board is empty. In tip mode each move is checked
 * against UIRemoveGame's current hint before it is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoveGame:MonoSingleton<RemoveGame>
{
    protected Transform m_transorm;

	/// <summary>
	/// One ArrayList per row, each holding columnNum entries that are either a RemoveBlock or null.
	/// </summary>
	ArrayList blockList;

	public RemoveBlock baseBlock;

	public Transform blockParent;

	int rowNum = 7;

	int columnNum = 5;

	[HideInInspector]
	public string[] spriteNameList;

	/// <summary>
	/// Holds the blocks found in runs during one scan. A block that lies in two runs is added once
	/// per run.
	/// </summary>
	ArrayList matchList = new ArrayList();

	List<List<int>> liColor;

	[HideInInspector]
	public bool canDrag = true;

	void Start()
	{
		spriteNameList = new string[5]{ "A", "B", "C", "D", "E" };
		// liColor must be set before InitGame, because AddBlock reads it for every cell.
		liColor = RemoveGameData.GetCurList();
		InitGame();
	}

	public void InitGame()
	{
		matchList = new ArrayList();
		blockList = new ArrayList();
		for(int i = 0; i < rowNum; i++)
		{
			ArrayList li = new ArrayList();
			for(int j = 0; j < columnNum; j++)
			{
				RemoveBlock block = AddBlock(i, j);
				li.Add(block);
			}
			blockList.Add(li);
		}

	}

	public void DestroyAllBlock()
	{
		for(int i = 0; i < rowNum; i++)
		{
			for(int j = 0; j < columnNum; j++)
			{
				var _b = GetBlock2Ary(i, j);
				if(_b != null)
				{
					Destroy(_b.gameObject);
					SetBlock2Ary(null, i, j);
				}
			}
		}
	}

	RemoveBlock AddBlock(int row, int column)
	{
		// A layout value of -1 leaves the cell empty; any other value is passed on as the block's
		// type.
		if(liColor[row][column] == -1)
		{
			return null;
		}
		RemoveBlock _block = Instantiate(baseBlock) as RemoveBlock;
		_block.transform.parent = blockParent;
		_block.UpdatePos(row, column);
		_block.RandomType(liColor[row][column]);
		_block.transform.localScale = new Vector3(1, 1, 1);
		return _block;
	}

	void SetBlock2Ary(RemoveBlock block, int row, int column)
	{
		var _ary = blockList[row] as ArrayList;
		_ary[column] = block;
	}

	RemoveBlock GetBlock2Ary(int row, int column)
	{
		var _ary = blockList[row] as ArrayList;
		if(_ary != null)
		{
			var _block = _ary[column] as RemoveBlock;
			return _block;
		}
		return null;
	}

	void SwitchBlockRowCol(RemoveBlock b1, RemoveBlock b2)
	{
		// Exchanges the two blocks' grid coordinates and moves both to their new positions. The
		// grid arrays themselves are updated by the caller.
		var _r = b1.row;
		b1.row = b2.row;
		b2.row = _r;

		var _c = b1.column;
		b1.column = b2.column;
		b2.column = _c;

		b1.UpdatePos(b1.row, b1.column);
		b2.UpdatePos(b2.row, b2.column);
	}

	public void SwitchBlock(RemoveBlock block, Vector2 v2)
	{
		int _index;
		// Only the sign of the drag's x matters: negative moves left, anything else moves right.
		if(v2.x < 0)
		{
			_index = block.column - 1;
		}
		else
		{
			_index = block.column + 1;
		}
		// A move off the board is dropped and dragging is allowed again.
		if(_index < 0 || _index >= columnNum)
		{
			canDrag = true;
			return;
		}
		RemoveBlock _block1 = GetBlock2Ary(block.row, _index);

		// In tip mode, a move that differs from the current hint is refused and a reset is
		// offered.
		if(UIRemoveGame.Instance.tipMode)
		{
			if(UIRemoveGame.Instance.JudgeMatch(block.row, block.column, block.row, _index))
			{
				print("right-----------");
			}
			else
			{
				print("wrong------------");
				canDrag = true;
				UIRemoveGame.Instance.ResetForTip();
				return;
			}
		}

		if(_block1 != null)
		{
			// Each block is written into the other's cell before their coordinates are swapped,
			// because SetBlock2Ary uses the coordinates as they stand.
			SetBlock2Ary(block, _block1.row, _block1.column);
			SetBlock2Ary(_block1, block.row, block.column);
			SwitchBlockRowCol(block, _block1);
			StartCoroutine(DeltaTimeSome());
		}
		else
		{
			// Moving into an empty cell clears the old cell and keeps the block's row.
			// DeltaSwitchNull then lets the block fall before scanning.
			var _ary = blockList[block.row] as ArrayList;
			_ary[block.column] = null;
			SetBlock2Ary(block, block.row, _index);
			block.UpdatePos(block.row, _index);
			StartCoroutine(DeltaSwitchNull());
		}
	}

	bool CheckRowBlock()
	{
		bool isMatch = false;
		for(int i = 0; i < rowNum; i++)
		{
			// Windows of three start at columns 0 to columnNum-3, so with 5 columns j runs 0, 1
			// and 2. A run of four is found by two overlapping windows.
			for(int j = 0; j < columnNum - 2; j ++)
			{
				var _b1 = GetBlock2Ary(i, j);
				var _b2 = GetBlock2Ary(i, j + 1);
				var _b3 = GetBlock2Ary(i, j + 2);
				if(_b1 == null || _b2 == null || _b3 == null)
				{
					continue;
				}
				if(_b1.blockType == _b2.blockType && _b2.blockType == _b3.blockType)
				{
					matchList.Add(_b1);
					matchList.Add(_b2);
					matchList.Add(_b3);
					isMatch = true;
				}
			}
		}
		return isMatch;
	}

	bool CheckColumnBlock()
	{
		bool isMatch = false;
		for(int j = 0; j < columnNum; j++)
		{
			for(int i = 0; i < rowNum - 2; i ++)
			{
				var _b1 = GetBlock2Ary(i, j);
				var _b2 = GetBlock2Ary(i + 1, j);
				var _b3 = GetBlock2Ary(i + 2, j);
				if(_b1 == null || _b2 == null || _b3 == null)
				{
					continue;
				}
				if(_b1.blockType == _b2.blockType && _b2.blockType == _b3.blockType)
				{
					matchList.Add(_b1);
					matchList.Add(_b2);
					matchList.Add(_b3);
					isMatch = true;
				}
			}
		}
		return isMatch;
	}


	void RemoveBlock()
	{
		for(int i = 0; i < matchList.Count; i++)
		{
			RemoveBlock _b = matchList[i] as RemoveBlock;
			var _a = blockList[_b.row] as ArrayList;
			_a[_b.column] = null;

			_b.Dispose();
		}

	}

	void BlockDown()
	{
		// Row 0 cannot fall, so the scan starts at row 1. Going upward lets lower blocks settle
		// first.
		for(int i = 1; i < rowNum; i++)
		{
			for(int j = 0; j < columnNum; j++)
			{
				var _ar = blockList[i] as ArrayList;
				RemoveBlock b = _ar[j] as RemoveBlock;
				if(b == null)
				{
					continue;
				}
				FindNullBlock(b, i, j);
			}
		}
	}

	void FindNullBlock(RemoveBlock block, int rowIndex, int columnIndex)
	{
		// Moves the block into the lowest empty cell below it in its column. For example, a block
		// at row 3 above empty rows 0 to 2 lands in row 0.
		for(int i = 0; i < rowIndex; i++)
		{
			RemoveBlock _block = GetBlock2Ary(i, columnIndex);
			if(_block == null)
			{
				var _ary = blockList[block.row] as ArrayList;
				_ary[block.column] = null;
				SetBlock2Ary(block, i, columnIndex);
				block.UpdatePos(i, columnIndex);
				break;
			}
		}
	}


	IEnumerator DeltaTimeSome()
	{
		yield return new WaitForSeconds(0.25f);
		// The non-short-circuit | makes both checks run every time, so matchList holds row and
		// column runs together.
		while(CheckRowBlock() | CheckColumnBlock())
		{
			RemoveBlock();
			yield return new WaitForSeconds(0.25f);
			BlockDown();
			// matchList is cleared only after removal and falling, ready for the next scan.
			matchList = new ArrayList();
			yield return new WaitForSeconds(0.25f);
		}
		if(CheckWin())
		{
			canDrag = true;
			UIRemoveGame.Instance.AddStep();
			if(UIRemoveGame.Instance.tipMode)
			{
				UIRemoveGame.Instance.QuickPassAI();
			}
		}
		
	}

	IEnumerator DeltaSwitchNull()
	{
		// Blocks fall before the first scan, because the block that slid into an empty cell may
		// sit above a gap.
		yield return new WaitForSeconds(0.25f);
		BlockDown();
		while(CheckRowBlock() | CheckColumnBlock())
		{
			RemoveBlock();
			yield return new WaitForSeconds(0.25f);
			BlockDown();
			matchList = new ArrayList();
			yield return new WaitForSeconds(0.25f);
		}
		if(CheckWin())
		{
			canDrag = true;
			UIRemoveGame.Instance.AddStep();
			if(UIRemoveGame.Instance.tipMode)
			{
				UIRemoveGame.Instance.QuickPassAI();
			}
		}
	}

	bool CheckWin()
	{
		// Returns true as soon as any block remains, and the callers then count a step. An empty
		// board instead marks the game passed, shows the completion box whose callback exits, and
		// returns false, so the callers leave canDrag and the step count unchanged.
		for(int i = 0; i < rowNum; i++)
		{
			for(int j = 0; j < columnNum; j++)
			{
				RemoveBlock _block = GetBlock2Ary(i, j);
				if( _block != null)
				{
					return true;
				}
			}
		}
		System.Action callback = () =>
		{
			UIRemoveGame.Instance.ClickExit();
		};

		DataManager.I.currData.isPassRemoveGame = true;

		UIConfirmationBox.Instance.Show(Localization.Get("k5212"), callback);

		return false;
    }
}
