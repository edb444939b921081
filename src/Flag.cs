/*
 * Fills a static country-code-to-sprite table from the inspector list in Awake, then destroys its
 * own GameObject. getCountrySprite serves lookups from anywhere after that. A null code is looked
 * up as "und", synonym codes are mapped first, and unknown codes get the default sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlagsList : MonoBehaviour {

	[System.Serializable]
	public struct Flag
	{
		public string name;
		public Sprite texture;
	}
	
	public List<Flag> flagsTextures = new List<Flag>();
	public Sprite defaultSprite;
	/// <summary>
	/// Static and shared: a later instance adds or overwrites entries and replaces the default
	/// sprite.
	/// </summary>
	static Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

	static Dictionary<string, string> synonyms = new Dictionary<string, string>
	{
		{"re", "fr"}
	};
	
	/// <summary>
	/// Stays null until an instance's Awake has run, so lookups made before that return null.
	/// </summary>
	static Sprite _default_sprite = null;
	
	public static UnityEngine.Sprite getCountrySprite(string code)
	{
		if (code == null)
		{
			code = "und";
		}
		
		// For example, "re" is looked up as "fr".
		if (synonyms.ContainsKey(code))
		{
			code = synonyms[code];
		}

		try {
			if (_sprites.ContainsKey(code))
			{
				return _sprites[code];
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}

		return _default_sprite;
	}
	
	void Awake() {
		if (flagsTextures != null)
		{
			foreach (Flag flag in flagsTextures)
			{
				_sprites[flag.name] = flag.texture;
			}
			
			_default_sprite = defaultSprite;
			// The list is cleared once copied; the static table holds the sprites from now on.
			flagsTextures = null;
		}
		Destroy(gameObject);
	}
}
