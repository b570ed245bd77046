/*
 * Serialized asset holding sprite data as parallel arrays, key i naming sprites[i];
 * ASpriteDatabase converts it into lookup structs.
 */
using UnityEngine;

public class ASpriteDatabaseStore : ScriptableObject
{
	[System.Serializable]
	public class FrameInfo
	{
		public Texture Atlas;
		public Rect TextureRect;
		public Vector2 Offset;
		public Vector2 OriginalSize;
	}

	[System.Serializable]
	public class SpriteInfo
	{
		public Vector3 Direction;
		public Vector2 Scale;
		public FrameInfo[] Frames;
	}

	public string[] sprite_keys;
	public SpriteInfo[] sprites;
}
