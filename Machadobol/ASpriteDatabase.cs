/*
 * Holds runtime copies of sprite data from an ASpriteDatabaseStore asset. The struct constructors
 * copy each serialized frame and sprite into new arrays, and a lazily built singleton maps sprite
 * names to them.
 */
using UnityEngine;
using System.Collections.Generic;

public struct AFrameInfo
{
	public Texture Atlas;
	public Rect TextureRect;
	public Vector2 Offset;
	public Vector2 OriginalSize;

	public AFrameInfo(ASpriteDatabaseStore.FrameInfo obj)
	{
		Atlas = obj.Atlas;
		TextureRect = obj.TextureRect;
		Offset = obj.Offset;
		OriginalSize = obj.OriginalSize;
	}
}

public struct ASpriteInfo
{
	public Vector3 Direction;
	public Vector2 Scale;
	public AFrameInfo[] Frames;

	public ASpriteInfo(ASpriteDatabaseStore.SpriteInfo obj)
	{
		Direction = obj.Direction;
		Scale = obj.Scale;
		Frames = new AFrameInfo[obj.Frames.Length];
		for (int i = 0; i < Frames.Length; i++)
			Frames[i] = new AFrameInfo(obj.Frames[i]);
	}
}

public class ASpriteDatabase
{
	private static ASpriteDatabase instance;
	public Dictionary<string, ASpriteInfo> sprites;

	public ASpriteDatabase(ASpriteDatabaseStore store)
	{
		// sprite_keys[i] names sprites[i]; a duplicate key makes Add throw.
		sprites = new Dictionary<string, ASpriteInfo>(store.sprite_keys.Length);
		for (int i = 0; i < store.sprite_keys.Length; i++)
			sprites.Add(store.sprite_keys[i], new ASpriteInfo(store.sprites[i]));
	}

	public static ASpriteDatabase Instance
	{
		get
		{
			if (instance == null)
			{
				ASpriteDatabaseStore store = Resources.Load("SpriteDatabase", typeof(ASpriteDatabaseStore)) as ASpriteDatabaseStore;
				
				if (store == null)
					Debug.LogError("Couldn't load sprite database!");
				
				instance = new ASpriteDatabase(store);
				// With the store reference dropped, unloading unused assets and collecting lets
				// the serialized asset be freed, since the dictionary holds its own arrays.
				store = null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
			
			return instance;
		}
	}

	public ASpriteInfo GetSprite(string name)
	{
		// Throws KeyNotFoundException for a name not in the store.
		return sprites[name];
	}
}
