/*
 * Inspector-filled lookup tables. BGMAreaData and BGMAreaName are parallel lists matched by index,
 * and SoundName is read by integer index. AudioManager uses them to turn game areas and enum
 * values into clip names.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioDataManager : ScriptableObject 
{
	public static AudioDataManager instance = null;
	
	[SerializeField]
	private List<GameAreaType> BGMAreaData = new List<GameAreaType>();
	
	[SerializeField]
	private List<string> BGMAreaName = new List<string>();
	
	[SerializeField]
	private List<string> SoundName = new List<string>();

	public int GetIndexOfBgmAreaData (GameAreaType gat)
	{
		return BGMAreaData.IndexOf(gat);
	}
	public string GetBgmAreaName (int index)
	{
		return BGMAreaName[index];
	}
	public string GetSoundName (int index)
	{
		return SoundName[index];
	}
}
