using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ANALYTICS: Player level info is both used for server side
/// serialization storage/watch APIs and memory layout to keep track of
/// level information for Level Selection purposes. 
/// </summary>
[Serializable]
public class PlayerLevelInfo
{
	// Basic essential information for tracking level of the player,
	// which levels unlocked, which levels rank #, and the best game time
	// for any given level.
	private int _LevelNum;
	/// <summary>
	/// Defaults mean locked, rank 0 and time 0 until a saved string overrides them.
	/// </summary>
	private bool _IsLevelUnlocked;
	private int _LevelRank;
	private float _BestTime;
	
	// Const for serializing 3 of our fields to read/write into local
	// storage values.
	private const string SERIALIZATION_FORMAT = "{0},{1},{2}";
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerLevelInfo"/> class.
	/// This constructor should be used first to initialize the class, and then
	/// add information to the class as needed (this helps manage the "dirty" flag).
	/// </summary>
	/// <param name="levelNumber">Level number.</param>
	public PlayerLevelInfo(int levelNumber)
	{		
		// Set default values of our data structure.
		_LevelNum = levelNumber;
		_IsLevelUnlocked = false;
		_LevelRank = 0;
		_BestTime = 0f;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerLevelInfo"/> class.
	/// </summary>
	/// <param name="levelNumber">Level number.</param>
	/// <param name="serializedStr">Serialized string format to put into the fields.</param>
	public PlayerLevelInfo(int levelNumber, string serializedStr) : this (levelNumber)
	{
		if (false == string.IsNullOrEmpty (serializedStr))
		{
			// Reads <codes>serializedStr</codes> into $targetObj
			string[] parsableValues = serializedStr.Split(new char[]{','});
			
			// Any other field count leaves defaults; Parse still throws on a malformed field. The
			// float is written and read in the invariant culture, so no decimal comma splits it.
			if (3 == parsableValues.Length)
			{
				// LEVEL UNLOCKED, LEVEL RANK, LEVEL BEST TIME
				_IsLevelUnlocked = bool.Parse(parsableValues[0]);
				_LevelRank = int.Parse(parsableValues[1]);
				_BestTime = float.Parse(parsableValues[2], CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// This read/write wrapper property for the local storage. The field is formatted
	/// as "{bool is the level unlocked? player has achieved the required trophies
	/// to unlock it by default if it's the first level., int the rank that the player
	/// has achieved, float the time the player has achieved"
	/// </summary>
	/// <value>The serialized player level info.</value>
	public string SerializedPlayerLevelInfo
	{
		get
		{
			// Writes $targetObj into the <codes>serializedStr</codes>
			return string.Format(CultureInfo.InvariantCulture, SERIALIZATION_FORMAT, IsLevelUnlocked, LevelRank, BestTime);
		}
	}

	/// <summary>
	/// Level Number: Returns the number of level info instance.
	/// </summary>
	/// <value>The index of the level.</value>
	public int LevelNum
	{
		get { return _LevelNum; }
	}
	
	/// <summary>
	/// String version of level number e.g. "Level_01"
	/// </summary>
	/// <value>The level number string.</value>
	public string LevelNumStr
	{
		// Two-digit padding: level 3 gives "Level_03", level 12 "Level_12".
		get { return string.Format("Level_{0:00}", LevelNum); }
	}

	/// <summary>
	/// Getting/Setting Flag whether the level has been unlocked.
	/// </summary>
	/// <value><c>true</c> if this instance is level unlocked; otherwise, <c>false</c>.</value>
	public bool IsLevelUnlocked
	{
		get
		{
			return _IsLevelUnlocked;
		}
		set
		{
			_IsLevelUnlocked = value;
			// Each setter writes straight to local storage; it does not mark PlayerProfile dirty.
			UpdatePlayerProfile ();
		}
	}

	/// <summary>
	/// Gets/Sets the Rank for the level. The default is 0 which means 'N/A'.
	/// </summary>
	/// <value>The level rank.</value>
	public int LevelRank
	{
		get
		{
			return _LevelRank;
		}
		set
		{
			_LevelRank = value;
			UpdatePlayerProfile();
		}
	}

	/// <summary>
	/// Gets/Sets the Best Time for the level. The default is 0 which means 'N/A'.
	/// </summary>
	/// <value>The best time.</value>
	public float BestTime
	{
		get
		{
			return _BestTime;
		}
		set
		{
			_BestTime = value;
			UpdatePlayerProfile();	
		}
	}

	/// <summary>
	/// The best time string. Normally looks like '00:00:00' as minutes,
	/// seconds and hundredths.
	/// </summary>
	/// <value>The best time string.</value>
	public string BestTimeString
	{
		get
		{
			// Drops the fraction, so 65.3 gives 65 seconds and a fraction of (65.3 - 65) * 100 = 30.
			int totalSeconds = (int)BestTime;
			float miliSeconds = (BestTime - totalSeconds) * 100;
			
			int seconds = totalSeconds % 60;
			int minutes = totalSeconds / 60;

			// Format it as :
			// 'mm:ss:ff'
			return string.Format (
				"{0:00}:{1:00}:{2:00}",
				minutes,
				seconds,
				miliSeconds);
		}
	}

	/// <summary>
	/// Updates the player profile with all the fields needed for serializing
	/// player level info.  Uses that we have.
	/// </summary>
	public void UpdatePlayerProfile()
	{
		if (false == string.IsNullOrEmpty (LevelNumStr))
		{
			LocalStorage.Instance.SetString(LevelNumStr, SerializedPlayerLevelInfo);
		}
	}
}
