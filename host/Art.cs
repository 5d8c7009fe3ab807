// Placeholder art the code asks for by name: per character family an animation library
// "CharacterAnimations/{Family}SpriteAnimation" (the clips {char}Run, FatRun, Win, Lose, RunnerUp, Egg, Trap) and a
// sprite collection "CharacterAtlases/{Collection}/{Collection}". One family per character of the Characters data,
// named after its atlas; the boot scene's GameManager lists the same families in its character sheets.
using System.Collections.Generic;
using UnityEngine;

public static class Art
{
	/// <summary>The clip suffixes of every character library and whether each loops.</summary>
	public static readonly List<KeyValuePair<string, bool>> CharacterClips = new List<KeyValuePair<string, bool>>
	{
		new KeyValuePair<string, bool>("Run", true),
		new KeyValuePair<string, bool>("FatRun", true),
		new KeyValuePair<string, bool>("Win", true),
		new KeyValuePair<string, bool>("Lose", true),
		new KeyValuePair<string, bool>("RunnerUp", true),
		new KeyValuePair<string, bool>("Egg", true),
		new KeyValuePair<string, bool>("Trap", true),
	};

	/// <summary>The sprites of each collection: a standing frame, then the run frames (the trails use index 1).</summary>
	static readonly string[] s_Frames = { "Stand", "Run1", "Run2", "Run3" };

	public static void Register()
	{
		foreach (string family in Families)
		{
			string name = family;
			Engine.RegisterPrefab(CollectionPath(name), () => BuildCollection(name));
			Engine.RegisterPrefab("CharacterAnimations/" + name + "SpriteAnimation", () => BuildLibrary(name));
		}
	}

	/// <summary>The character families: the atlas names of the Characters data.</summary>
	public static IEnumerable<string> Families
	{
		get
		{
			foreach (Character character in CharacterManager.AllCharacters)
			{
				yield return character.CharacterAtlas;
			}
		}
	}

	/// <summary>The collection name of a family: its name without spaces.</summary>
	public static string CollectionName(string family)
	{
		return family.Replace(" ", "");
	}

	static string CollectionPath(string family)
	{
		string collection = CollectionName(family);
		return "CharacterAtlases/" + collection + "/" + collection;
	}

	/// <summary>The GameManager's character sheets, one per family.</summary>
	public static CharacterSheet[] CharacterSheets()
	{
		List<CharacterSheet> sheets = new List<CharacterSheet>();
		foreach (string family in Families)
		{
			CharacterSheet sheet = new CharacterSheet();
			sheet.m_sCharacterFamily = family;
			sheet.m_CollectionName = CollectionName(family);
			sheet.m_SpriteAnimationName = family + "SpriteAnimation";
			sheets.Add(sheet);
		}
		return sheets.ToArray();
	}

	static GameObject BuildCollection(string family)
	{
		GameObject go = new GameObject(CollectionName(family));
		tk2dSpriteCollectionData data = go.AddComponent<tk2dSpriteCollectionData>();
		data.spriteDefinitions = new tk2dSpriteDefinition[s_Frames.Length];
		for (int i = 0; i < s_Frames.Length; i++)
		{
			data.spriteDefinitions[i] = new tk2dSpriteDefinition(family + s_Frames[i]);
		}
		return go;
	}

	static GameObject BuildLibrary(string family)
	{
		tk2dSpriteCollectionData collection = Engine.Prefab(CollectionPath(family)).GetComponent<tk2dSpriteCollectionData>();
		GameObject go = new GameObject(family + "SpriteAnimation");
		tk2dSpriteAnimation library = go.AddComponent<tk2dSpriteAnimation>();
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
		foreach (KeyValuePair<string, bool> clip in CharacterClips)
		{
			tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[s_Frames.Length - 1];
			for (int f = 0; f < frames.Length; f++)
			{
				frames[f] = new tk2dSpriteAnimationFrame();
				frames[f].spriteCollection = collection;
				frames[f].spriteId = f + 1;
			}
			clips.Add(new tk2dSpriteAnimationClip(family + clip.Key, 10f,
				clip.Value ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once, frames));
		}
		library.clips = clips.ToArray();
		return go;
	}
}
