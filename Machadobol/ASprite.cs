/*
 * Draws one sprite frame as a runtime-built textured quad. init lazily adds the mesh, material,
 * filter and renderer, and SetFrame rewrites the quad's vertices and UVs from an AFrameInfo;
 * name-based calls fetch frames from ASpriteDatabase.
 */
using UnityEngine;

public class ASprite : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and looked up only once.
	/// </summary>
	private static Shader spriteShader = null;
	
	private Mesh mesh;
	private Material material;
	private Renderer r;
	
	public string SpriteName;
	
	/// <summary>
	/// Color and Visible use the material and renderer made by init, so Start or a SetFrame call
	/// must have run first.
	/// </summary>
	public Color Color
	{
		get { return material.color; }
		set { material.color = value; }
	}

	public bool Visible
	{
		get { return r.enabled; }
		set { r.enabled = value; }
	}

	private void init()
	{
		// A non-null mesh means the components were already added, so repeat calls add no
		// duplicates.
		if (mesh != null)
			return;
		
		if (spriteShader == null)
			spriteShader = Shader.Find("Unlit/Transparent with Color");
		
		mesh = new Mesh ();
		material = new Material (spriteShader);
		
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;
		
		r = gameObject.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
	}

	private void Start()
	{
		init();
		
		if (!string.IsNullOrEmpty(SpriteName))
			SetSprite(SpriteName);
	}

	public void SetFrame(AFrameInfo frame)
	{
		init();
		
		Vector3[] verts = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		int[] tris = { 0, 1, 2, 2, 1, 3 };
		
		// Example: OriginalSize (100, 80), Offset (10, 0) and a 50×40 rect give corner (-40, -40)
		// and far_corner (10, 0).
		Vector2 corner = frame.OriginalSize * -0.5f + frame.Offset;
		Vector2 far_corner = corner + new Vector2(frame.TextureRect.width, frame.TextureRect.height);
		
		// ugly magic constant for converting sprite size to world units
		corner *= 0.01f;
		far_corner *= 0.01f;

		// The quad lies flat in the XZ plane, with sprite y mapped to -z.
		verts[0].Set(corner.x, 0, -corner.y);
		verts[1].Set(far_corner.x, 0, -corner.y);
		verts[2].Set(corner.x, 0, -far_corner.y);
		verts[3].Set(far_corner.x, 0, -far_corner.y);
		
		// The pixel rect is divided by the atlas size and V is flipped as 1 - y.
		corner = new Vector2(frame.TextureRect.xMin / frame.Atlas.width, 1 - frame.TextureRect.yMin / frame.Atlas.height);
		far_corner = new Vector2(frame.TextureRect.xMax / frame.Atlas.width, 1 - frame.TextureRect.yMax / frame.Atlas.height);
		
		uvs[0].Set(corner.x, corner.y);
		uvs[1].Set(far_corner.x, corner.y);
		uvs[2].Set(corner.x, far_corner.y);
		uvs[3].Set(far_corner.x, far_corner.y);

		mesh.Clear();
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = tris;
		
		material.mainTexture = frame.Atlas;
	}

	public void SetFrame(string sprite_name, int frame)
	{
		ASpriteInfo sprite = ASpriteDatabase.Instance.GetSprite(sprite_name);
		// Frame 7 on a three-frame sprite shows frame 2 and -1 shows frame 0; an unknown name
		// throws from the dictionary lookup.
		SetFrame(sprite.Frames[Mathf.Clamp(frame, 0, sprite.Frames.Length - 1)]);
	}

	public void SetSprite(string sprite_name)
	{
		SetFrame(sprite_name, 0);
	}
}
